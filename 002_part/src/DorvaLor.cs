using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed partial class DorvaLor : global::ProtoBuf.Meta.TypeModel {
    /// <summary>
    /// Merges fields from the stream into the pair passed in. A field that is absent keeps the
    /// incoming key or value. KeyValuePair cannot be changed in place, so a new pair is built from
    /// the merged parts and returned.
    /// </summary>
    private static global::System.Collections.Generic.KeyValuePair<string, int> Read(global::System.Collections.Generic.KeyValuePair<string, int> obj, global::ProtoBuf.ProtoReader source) {
        string k = obj.Key;
        int v = obj.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmpk = source.ReadString();
                    // A null from ReadString does not replace a key that is already set.
                    if (tmpk != null) k = tmpk;
                    break;
                case 2:
                    v = source.ReadInt32();
                    break;
                default:
                    // Unknown field numbers are skipped, so data written with extra fields still
                    // reads.
                    source.SkipField();
                    break;
            }
        }
        // The pair is rebuilt only after the whole message is consumed, so when field 1 or 2
        // appears more than once the last value read wins.
        obj = new global::System.Collections.Generic.KeyValuePair<string, int>(k, v);
        return obj;
    }

    /// <summary>
    /// A null key or null value is left out entirely. It reads back as whatever the receiving pair
    /// already held, which is null when reading starts from a default pair.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<string, string> obj, global::ProtoBuf.ProtoWriter dest) {
        string key = obj.Key;
        if (key != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(key, dest);
        }
        string value = obj.Value;
        if (value != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value, dest);
        }
    }

    /// <summary>
    /// Works like the int reader above, with a null string from the stream never clearing a key or
    /// value already present.
    /// </summary>
    private static global::System.Collections.Generic.KeyValuePair<string, string> Read(global::System.Collections.Generic.KeyValuePair<string, string> obj, global::ProtoBuf.ProtoReader source) {
        string k = obj.Key;
        string v = obj.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmpk = source.ReadString();
                    if (tmpk != null) k = tmpk;
                    break;
                case 2:
                    string tmpv = source.ReadString();
                    if (tmpv != null) v = tmpv;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        obj = new global::System.Collections.Generic.KeyValuePair<string, string>(k, v);
        return obj;
    }

    /// <summary>
    /// The float value has no null form, so field 2 is always written, even when it is 0.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<string, float> obj, global::ProtoBuf.ProtoWriter dest) {
        string key = obj.Key;
        if (key != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(key, dest);
        }
        float value = obj.Value;
        // Fixed32 is the four-byte wire type that WriteSingle writes, and ReadSingle on the read
        // side expects the same.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value, dest);
    }

    /// <summary>
    /// A missing field 2 leaves the incoming float, which is 0 when reading starts from a default
    /// pair.
    /// </summary>
    private static global::System.Collections.Generic.KeyValuePair<string, float> Read(global::System.Collections.Generic.KeyValuePair<string, float> obj, global::ProtoBuf.ProtoReader source) {
        string k = obj.Key;
        float v = obj.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmpk = source.ReadString();
                    if (tmpk != null) k = tmpk;
                    break;
                case 2:
                    v = source.ReadSingle();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        obj = new global::System.Collections.Generic.KeyValuePair<string, float>(k, v);
        return obj;
    }

    /// <summary>
    /// A null list and an empty list both write no field-2 entries, so after reading they cannot be
    /// told apart.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>> obj, global::ProtoBuf.ProtoWriter dest) {
        string key = obj.Key;
        if (key != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(key, dest);
        }
        global::System.Collections.Generic.List<string> value = obj.Value;
        if (value != null) {
            // The list itself has no header. Every element repeats field number 2, which the
            // matching Read collects in order.
            foreach (string value2 in value) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(value2, dest);
            }
        }
    }

    /// <summary>
    /// Reads a string key and appends every field-2 string to the list in obj's value, creating the
    /// list only when there is none.
    /// </summary>
    private static global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>> Read(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>> obj, global::ProtoBuf.ProtoReader source) {
        string k = obj.Key;
        global::System.Collections.Generic.List<string> v = obj.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmpk = source.ReadString();
                    if (tmpk != null) k = tmpk;
                    break;
                case 2:
                    // tmp remembers the list that came in, so the code can tell whether a new list
                    // was created. When obj already held a list, incoming strings are appended to
                    // it and the entries already present stay. When it held null, a new list is
                    // made. The ReferenceEquals check and the assignment after it leave v as it is
                    // in both cases.
                    global::System.Collections.Generic.List<string> tmp = v;
                    if (v == null) v = new global::System.Collections.Generic.List<string>();
                    // Consecutive field-2 entries are read in one pass. TryReadFieldHeader reads
                    // the next header only when it has this same field number; otherwise it leaves
                    // the header for the outer loop. A later, separate run of field 2 reaches this
                    // case again and appends to the same list, so entries from every run end up in
                    // one list.
                    int len__v = source.FieldNumber;
                    // Each element is written as its own field-2 entry by the matching Write, so
                    // the list is rebuilt element by element with nothing to mark its length. An
                    // empty list writes no entries at all and reads back as whatever list obj
                    // already held, or null.
                    do {v.Add(source.ReadString());} while (source.TryReadFieldHeader(len__v));
                    global::System.Collections.Generic.List<string> tmpv2 = ReferenceEquals(tmp, v) ? null : v;
                    if (tmpv2 != null) v = tmpv2;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        obj = new global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>>(k, v);
        return obj;
    }

    /// <summary>
    /// A null VoiceClipData writes no field 2. A pair read back from a default therefore has a null
    /// value.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.VoiceClipData> obj, global::ProtoBuf.ProtoWriter dest) {
        string key = obj.Key;
        if (key != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(key, dest);
        }
        global::Fentera.Data.VoiceClipData value = obj.Value;
        if (value != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            // StartSubItem and EndSubItem wrap the nested record in a length prefix. They must
            // enclose exactly the one Write call, or the length covers the wrong bytes and a
            // reader loses its place.
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(value, dest);
            Write(value, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
    }

    /// <summary>
    /// Reads the key and merges the nested VoiceClipData into the value the pair already holds.
    /// </summary>
    private static global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.VoiceClipData> Read(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.VoiceClipData> obj, global::ProtoBuf.ProtoReader source) {
        string k = obj.Key;
        global::Fentera.Data.VoiceClipData v = obj.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmpk = source.ReadString();
                    if (tmpk != null) k = tmpk;
                    break;
                case 2:
                    global::Fentera.Data.VoiceClipData tmpv = v;
                    // The nested value is read into the existing VoiceClipData when obj already
                    // had one, so fields missing from the stream keep their old values. The token
                    // limits Read to this sub-message's bytes.
                    global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.VoiceClipData tmpv2 = Read(tmpv, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, source);
                    // v is replaced only when Read returns an object, so the value that came in is
                    // kept when Read returns null.
                    if (tmpv2 != null) v = tmpv2;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        obj = new global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.VoiceClipData>(k, v);
        return obj;
    }

    /// <summary>
    /// A null BlackboardData writes no field 2, so it reads back as the value the receiving pair
    /// held.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData> obj, global::ProtoBuf.ProtoWriter dest) {
        string key = obj.Key;
        if (key != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(key, dest);
        }
        global::Fentera.Data.BlackboardData value = obj.Value;
        if (value != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            // The nested record is length-prefixed in the same way as the voice clip value.
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(value, dest);
            Write(value, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
    }

    private static global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData> Read(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData> obj, global::ProtoBuf.ProtoReader source) {
        string k = obj.Key;
        global::Fentera.Data.BlackboardData v = obj.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmpk = source.ReadString();
                    if (tmpk != null) k = tmpk;
                    break;
                case 2:
                    global::Fentera.Data.BlackboardData tmpv = v;
                    // Merges into the existing BlackboardData in the same way as the voice clip
                    // pair: fields not in the stream keep their earlier values.
                    global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.BlackboardData tmpv2 = Read(tmpv, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, source);
                    if (tmpv2 != null) v = tmpv2;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        obj = new global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData>(k, v);
        return obj;
    }

    /// <summary>
    /// The int key has no null form, so field 1 is always written, even when it is 0. The list is
    /// written element by element as repeated field-2 entries, and a null list writes none.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>> obj, global::ProtoBuf.ProtoWriter dest) {
        int key = obj.Key;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(key, dest);
        global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData> value = obj.Value;
        if (value != null) {
            foreach (global::Fentera.Data.ScoreItemData value2 in value) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                // Each list element is written as its own length-prefixed field-2 entry, in list
                // order.
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(value2, dest);
                Write(value2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
    }

    /// <summary>
    /// Reads the int key and appends each ScoreItemData to the pair's existing list, creating the
    /// list when it is null.
    /// </summary>
    private static global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>> Read(global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>> obj, global::ProtoBuf.ProtoReader source) {
        int k = obj.Key;
        global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData> v = obj.Value;
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // No null check is needed, since ReadInt32 returns a value type and a repeated
                    // field 1 simply overwrites the key.
                    k = source.ReadInt32();
                    break;
                case 2:
                    global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData> tmp = v;
                    if (v == null) v = new global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>();
                    // Same grouped read as the string list. A separate run of field 2 later in the
                    // stream appends to the list already in v.
                    int len__v = source.FieldNumber;
                    do {
                        // Each element starts from null, so Read builds a fresh ScoreItemData for
                        // it rather than merging into an earlier one.
                        global::Fentera.Data.ScoreItemData tmpv4 = null;
                        // Each element is a length-prefixed sub-message. EndSubItem must follow
                        // Read for the same token, so the reader stops at the element's end even
                        // if Read leaves fields unread.
                        global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.ScoreItemData tmpv5 = Read(tmpv4, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemToken, source);
                        v.Add(tmpv5);
                    } while (source.TryReadFieldHeader(len__v));
                    global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData> tmpv2 = ReferenceEquals(tmp, v) ? null : v;
                    if (tmpv2 != null) v = tmpv2;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        obj = new global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>>(k, v);
        return obj;
    }

    /// <summary>
    /// Maps the position of a type in knownTypes to the slot number used by Serialize and
    /// Deserialize. Positions 0 to 3 all return 7, so those four card types are handled through the
    /// CardData slot. Position 4 returns 12, the CardSortMethodData slot, and positions 5 and 6
    /// return 25, the DungeonSizeData slot. Every other position is its own slot. A type missing
    /// from knownTypes gives -1 from IndexOf, and the default branch passes that -1 back unchanged.
    /// Inserting or reordering entries in knownTypes shifts every number after them, so this switch
    /// and both dispatch switches must change together.
    /// </summary>
    protected override int GetKeyImpl(Type key) {
        int num;
        // The cast to IList makes IndexOf compare by equality against the exact Type, so a derived
        // type that is not itself listed gives -1.
        switch (num = ((IList)knownTypes).IndexOf(key)) {
            case 0:
            case 1:
            case 2:
            case 3:
                return 7;
            case 4:
                return 12;
            case 5:
            case 6:
                return 25;
            default:
                return num;
        }
    }

    /// <summary>
    /// Slot numbers here must match GetKeyImpl and the cases in Deserialize one for one. A key with
    /// no case, including -1, falls out of the switch and writes nothing to dest.
    /// </summary>
    protected override void Serialize(int key, object value, global::ProtoBuf.ProtoWriter dest) {
        switch (key) {
            case 0:
                Write((global::Fentera.Data.AdventureCardData)value, dest);
                break;
            case 1:
                Write((global::Fentera.Data.TrialCardData)value, dest);
                break;
            case 2:
                Write((global::Fentera.Data.EncounterCardData)value, dest);
                break;
            case 3:
                Write((global::Fentera.Data.CompanionCardData)value, dest);
                break;
            case 4:
                Write((global::Fentera.Data.CardSortMethodEvenlyDistributeData)value, dest);
                break;
            case 5:
                Write((global::Fentera.Data.DungeonSizeEndlessData)value, dest);
                break;
            case 6:
                Write((global::Fentera.Data.DungeonSizeFitData)value, dest);
                break;
            case 7:
                Write((global::Fentera.Data.CardData)value, dest);
                break;
            case 8:
                Write((global::Fentera.Data.AdventureData)value, dest);
                break;
            case 9:
                Write((global::Fentera.Data.AnalyticsData)value, dest);
                break;
            case 10:
                Write((global::Fentera.Data.BlackboardData)value, dest);
                break;
            case 11:
                Write((global::Fentera.Data.CardSetData)value, dest);
                break;
            case 12:
                Write((global::Fentera.Data.CardSortMethodData)value, dest);
                break;
            case 13:
                Write((global::Fentera.Data.ChallengeData)value, dest);
                break;
            case 14:
                Write((global::Fentera.Data.ChallengeResultData)value, dest);
                break;
            case 15:
                Write((global::Fentera.Data.ChallengeSaveData)value, dest);
                break;
            case 16:
                Write((global::Fentera.Data.ChallengeStatsData)value, dest);
                break;
            case 17:
                Write((global::Fentera.Data.CombatStatsData)value, dest);
                break;
            case 18:
                Write((global::Fentera.Data.CompanionStatsData)value, dest);
                break;
            case 19:
                Write((global::Fentera.Data.CounterMetaModifierData)value, dest);
                break;
            case 20:
                Write((global::Fentera.Data.MetaModifierData)value, dest);
                break;
            case 21:
                Write((global::Fentera.Data.CustomisationData)value, dest);
                break;
            case 22:
                Write((global::Fentera.Data.DeckData)value, dest);
                break;
            case 23:
                Write((global::Fentera.Data.DungeonData)value, dest);
                break;
            case 24:
                Write((global::Fentera.Data.DungeonLevelData)value, dest);
                break;
            case 25:
                Write((global::Fentera.Data.DungeonSizeData)value, dest);
                break;
            case 26:
                Write((global::Fentera.Data.DungeonSizeFitComboData)value, dest);
                break;
            case 27:
                Write((global::Fentera.Data.EnumHintAttribute)value, dest);
                break;
            case 28:
                Write((global::Fentera.Data.EquipmentData)value, dest);
                break;
            case 29:
                Write((global::Fentera.Data.GameData)value, dest);
                break;
            case 30:
                Write((global::Fentera.Data.KeyData)value, dest);
                break;
            case 31:
                Write((global::Fentera.Data.MapData)value, dest);
                break;
            case 32:
                Write((global::Fentera.Data.MapLayoutData)value, dest);
                break;
            case 33:
                // The enum arrives boxed, and the cast unboxes it to its exact enum type. Unboxing
                // a different enum type or an int throws InvalidCastException.
                Write((global::Fentera.Data.MapLayoutData.OrderMethodType)value, dest);
                break;
            case 34:
                Write((global::Fentera.Data.MapSlotData)value, dest);
                break;
            case 35:
                Write((global::Fentera.Data.ModData)value, dest);
                break;
            case 36:
                Write((global::Fentera.Data.ObjectiveChannelData)value, dest);
                break;
            case 37:
                Write((global::Fentera.Data.ObjectiveData)value, dest);
                break;
            case 38:
                Write((global::Fentera.Data.PlayerData)value, dest);
                break;
            case 39:
                Write((global::Fentera.Data.PlayerDeckData)value, dest);
                break;
            case 40:
                Write((global::Fentera.Data.ProfileCollectionData)value, dest);
                break;
            case 41:
                Write((global::Fentera.Data.ProfileData)value, dest);
                break;
            case 42:
                Write((global::Fentera.Data.QuestCardMetaModifierData)value, dest);
                break;
            case 43:
                Write((global::Fentera.Data.SaveData)value, dest);
                break;
            case 44:
                Write((global::Fentera.Data.ScoreData)value, dest);
                break;
            case 45:
                Write((global::Fentera.Data.ScoreItemData)value, dest);
                break;
            case 46:
                Write((global::Fentera.Data.SlotData)value, dest);
                break;
            case 47:
                Write((global::Fentera.Data.SpiceData)value, dest);
                break;
            case 48:
                Write((global::Fentera.Data.SuitData)value, dest);
                break;
            case 49:
                Write((global::Fentera.Data.TokenInstanceData)value, dest);
                break;
            case 50:
                Write((global::Fentera.Data.TokenOwnerData)value, dest);
                break;
            case 51:
                Write((global::Fentera.Data.TrialData)value, dest);
                break;
            case 52:
                Write((global::Fentera.Data.TrialOutcomeData)value, dest);
                break;
            case 53:
                Write((global::Fentera.Data.VoiceClipData)value, dest);
                break;
            case 54:
                Write((global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>>)value, dest);
                break;
            case 55:
                Write((global::System.Collections.Generic.KeyValuePair<string, int>)value, dest);
                break;
            case 56:
                Write((global::System.Collections.Generic.KeyValuePair<string, string>)value, dest);
                break;
            case 57:
                Write((global::System.Collections.Generic.KeyValuePair<string, float>)value, dest);
                break;
            case 58:
                Write((global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>>)value, dest);
                break;
            case 59:
                Write((global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.VoiceClipData>)value, dest);
                break;
            case 60:
                Write((global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData>)value, dest);
                break;
            case 61:
                Write((global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>>)value, dest);
                break;
        }
    }

    /// <summary>
    /// The returned object is the result the caller must keep. For the boxed KeyValuePair slots it
    /// is always a new box, because the reader builds a new pair rather than changing the one
    /// passed in. A key with no case returns null.
    /// </summary>
    protected override object Deserialize(int key, object value, global::ProtoBuf.ProtoReader source) {
        switch (key) {
            case 0:
                return Read((global::Fentera.Data.AdventureCardData)value, source);
            case 1:
                return Read((global::Fentera.Data.TrialCardData)value, source);
            case 2:
                return Read((global::Fentera.Data.EncounterCardData)value, source);
            case 3:
                return Read((global::Fentera.Data.CompanionCardData)value, source);
            case 4:
                return Read((global::Fentera.Data.CardSortMethodEvenlyDistributeData)value, source);
            case 5:
                return Read((global::Fentera.Data.DungeonSizeEndlessData)value, source);
            case 6:
                return Read((global::Fentera.Data.DungeonSizeFitData)value, source);
            case 7:
                return Read((global::Fentera.Data.CardData)value, source);
            case 8:
                return Read((global::Fentera.Data.AdventureData)value, source);
            case 9:
                return Read((global::Fentera.Data.AnalyticsData)value, source);
            case 10:
                return Read((global::Fentera.Data.BlackboardData)value, source);
            case 11:
                return Read((global::Fentera.Data.CardSetData)value, source);
            case 12:
                return Read((global::Fentera.Data.CardSortMethodData)value, source);
            case 13:
                return Read((global::Fentera.Data.ChallengeData)value, source);
            case 14:
                return Read((global::Fentera.Data.ChallengeResultData)value, source);
            case 15:
                return Read((global::Fentera.Data.ChallengeSaveData)value, source);
            case 16:
                return Read((global::Fentera.Data.ChallengeStatsData)value, source);
            case 17:
                return Read((global::Fentera.Data.CombatStatsData)value, source);
            case 18:
                return Read((global::Fentera.Data.CompanionStatsData)value, source);
            case 19:
                return Read((global::Fentera.Data.CounterMetaModifierData)value, source);
            case 20:
                return Read((global::Fentera.Data.MetaModifierData)value, source);
            case 21:
                return Read((global::Fentera.Data.CustomisationData)value, source);
            case 22:
                return Read((global::Fentera.Data.DeckData)value, source);
            case 23:
                return Read((global::Fentera.Data.DungeonData)value, source);
            case 24:
                return Read((global::Fentera.Data.DungeonLevelData)value, source);
            case 25:
                return Read((global::Fentera.Data.DungeonSizeData)value, source);
            case 26:
                return Read((global::Fentera.Data.DungeonSizeFitComboData)value, source);
            case 27:
                return Read((global::Fentera.Data.EnumHintAttribute)value, source);
            case 28:
                return Read((global::Fentera.Data.EquipmentData)value, source);
            case 29:
                return Read((global::Fentera.Data.GameData)value, source);
            case 30:
                return Read((global::Fentera.Data.KeyData)value, source);
            case 31:
                return Read((global::Fentera.Data.MapData)value, source);
            case 32:
                return Read((global::Fentera.Data.MapLayoutData)value, source);
            case 33:
                // The enum is a value type, so it goes through a helper that accepts a null box.
                return ReadBoxedOrderMethodType(value, source);
            case 34:
                return Read((global::Fentera.Data.MapSlotData)value, source);
            case 35:
                return Read((global::Fentera.Data.ModData)value, source);
            case 36:
                return Read((global::Fentera.Data.ObjectiveChannelData)value, source);
            case 37:
                return Read((global::Fentera.Data.ObjectiveData)value, source);
            case 38:
                return Read((global::Fentera.Data.PlayerData)value, source);
            case 39:
                return Read((global::Fentera.Data.PlayerDeckData)value, source);
            case 40:
                return Read((global::Fentera.Data.ProfileCollectionData)value, source);
            case 41:
                return Read((global::Fentera.Data.ProfileData)value, source);
            case 42:
                return Read((global::Fentera.Data.QuestCardMetaModifierData)value, source);
            case 43:
                return Read((global::Fentera.Data.SaveData)value, source);
            case 44:
                return Read((global::Fentera.Data.ScoreData)value, source);
            case 45:
                return Read((global::Fentera.Data.ScoreItemData)value, source);
            case 46:
                return Read((global::Fentera.Data.SlotData)value, source);
            case 47:
                return Read((global::Fentera.Data.SpiceData)value, source);
            case 48:
                return Read((global::Fentera.Data.SuitData)value, source);
            case 49:
                return Read((global::Fentera.Data.TokenInstanceData)value, source);
            case 50:
                return Read((global::Fentera.Data.TokenOwnerData)value, source);
            case 51:
                return Read((global::Fentera.Data.TrialData)value, source);
            case 52:
                return Read((global::Fentera.Data.TrialOutcomeData)value, source);
            case 53:
                return Read((global::Fentera.Data.VoiceClipData)value, source);
            case 54:
                return ReadBoxedStringIntListPair(value, source);
            case 55:
                return ReadBoxedStringIntPair(value, source);
            case 56:
                return ReadBoxedStringStringPair(value, source);
            case 57:
                return ReadBoxedStringFloatPair(value, source);
            case 58:
                return ReadBoxedStringStringListPair(value, source);
            case 59:
                return ReadBoxedStringVoiceClipPair(value, source);
            case 60:
                return ReadBoxedStringBlackboardPair(value, source);
            case 61:
                return ReadBoxedIntScoreItemListPair(value, source);
            // Slot numbers outside 0 to 61, including the -1 GetKeyImpl gives for an unlisted
            // type, produce null here rather than an exception.
            default:
                return null;
        }
    }

    /// <summary>
    /// A null box cannot be unboxed to a value type, so null is replaced by the type's default
    /// before reading. The pair helpers below follow the same rule: a null value starts from a pair
    /// whose key and value are both default. For example, a string-to-int pair with no fields in
    /// the stream comes back as (null, 0).
    /// </summary>
    internal static object ReadBoxedOrderMethodType(object value, global::ProtoBuf.ProtoReader source) {
        return value == null ? Read(default(global::Fentera.Data.MapLayoutData.OrderMethodType), source) : Read((global::Fentera.Data.MapLayoutData.OrderMethodType)value, source);
    }
    internal static object ReadBoxedStringIntListPair(object value, global::ProtoBuf.ProtoReader source) {
        return value == null ? Read(default(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>>), source) : Read((global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>>)value, source);
    }
    internal static object ReadBoxedStringIntPair(object value, global::ProtoBuf.ProtoReader source) {
        return value == null ? Read(default(global::System.Collections.Generic.KeyValuePair<string, int>), source) : Read((global::System.Collections.Generic.KeyValuePair<string, int>)value, source);
    }
    internal static object ReadBoxedStringStringPair(object value, global::ProtoBuf.ProtoReader source) {
        return value == null ? Read(default(global::System.Collections.Generic.KeyValuePair<string, string>), source) : Read((global::System.Collections.Generic.KeyValuePair<string, string>)value, source);
    }
    internal static object ReadBoxedStringFloatPair(object value, global::ProtoBuf.ProtoReader source) {
        return value == null ? Read(default(global::System.Collections.Generic.KeyValuePair<string, float>), source) : Read((global::System.Collections.Generic.KeyValuePair<string, float>)value, source);
    }
    internal static object ReadBoxedStringStringListPair(object value, global::ProtoBuf.ProtoReader source) {
        return value == null ? Read(default(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>>), source) : Read((global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>>)value, source);
    }
    internal static object ReadBoxedStringVoiceClipPair(object value, global::ProtoBuf.ProtoReader source) {
        return value == null ? Read(default(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.VoiceClipData>), source) : Read((global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.VoiceClipData>)value, source);
    }
    internal static object ReadBoxedStringBlackboardPair(object value, global::ProtoBuf.ProtoReader source) {
        return value == null ? Read(default(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData>), source) : Read((global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData>)value, source);
    }
    internal static object ReadBoxedIntScoreItemListPair(object value, global::ProtoBuf.ProtoReader source) {
        return value == null ? Read(default(global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>>), source) : Read((global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>>)value, source);
    }
}
