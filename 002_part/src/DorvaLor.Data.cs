/*
 * Converts the game's save and profile objects to and from the protobuf wire format by calling
 * protobuf-net's ProtoWriter and ProtoReader directly. Each serialized type has one Write overload
 * and one Read overload. Writing recurses from an object down through its children: each child
 * object or list element gets a field header, a length-prefixed sub-item opened by StartSubItem, a
 * call to that child's Write, and an EndSubItem that closes it. Reading mirrors this. Each Read
 * loops over field headers until its sub-item ends, dispatches on the field number, opens a
 * sub-item for each child and merges the result into the object it was given. The overloads share
 * no state beyond the writer or reader passed down, so the one ordering rule is that every
 * StartSubItem is closed by its EndSubItem before the parent goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed partial class DorvaLor {
    /// <summary>
    /// Every type the model serializes, in slot order: the type at position N is handled by case N
    /// of Serialize and Deserialize, except for the derived types that GetKeyImpl sends to their
    /// base type's slot. Entries must not be inserted or reordered without changing GetKeyImpl and
    /// both dispatch switches with them.
    /// </summary>
    private static readonly Type[] knownTypes = new Type[] {
        typeof(global::Fentera.Data.AdventureCardData),
        typeof(global::Fentera.Data.TrialCardData),
        typeof(global::Fentera.Data.EncounterCardData),
        typeof(global::Fentera.Data.CompanionCardData),
        typeof(global::Fentera.Data.CardSortMethodEvenlyDistributeData),
        typeof(global::Fentera.Data.DungeonSizeEndlessData),
        typeof(global::Fentera.Data.DungeonSizeFitData),
        typeof(global::Fentera.Data.CardData),
        typeof(global::Fentera.Data.AdventureData),
        typeof(global::Fentera.Data.AnalyticsData),
        typeof(global::Fentera.Data.BlackboardData),
        typeof(global::Fentera.Data.CardSetData),
        typeof(global::Fentera.Data.CardSortMethodData),
        typeof(global::Fentera.Data.ChallengeData),
        typeof(global::Fentera.Data.ChallengeResultData),
        typeof(global::Fentera.Data.ChallengeSaveData),
        typeof(global::Fentera.Data.ChallengeStatsData),
        typeof(global::Fentera.Data.CombatStatsData),
        typeof(global::Fentera.Data.CompanionStatsData),
        typeof(global::Fentera.Data.CounterMetaModifierData),
        typeof(global::Fentera.Data.MetaModifierData),
        typeof(global::Fentera.Data.CustomisationData),
        typeof(global::Fentera.Data.DeckData),
        typeof(global::Fentera.Data.DungeonData),
        typeof(global::Fentera.Data.DungeonLevelData),
        typeof(global::Fentera.Data.DungeonSizeData),
        typeof(global::Fentera.Data.DungeonSizeFitComboData),
        typeof(global::Fentera.Data.EnumHintAttribute),
        typeof(global::Fentera.Data.EquipmentData),
        typeof(global::Fentera.Data.GameData),
        typeof(global::Fentera.Data.KeyData),
        typeof(global::Fentera.Data.MapData),
        typeof(global::Fentera.Data.MapLayoutData),
        typeof(global::Fentera.Data.MapLayoutData.OrderMethodType),
        typeof(global::Fentera.Data.MapSlotData),
        typeof(global::Fentera.Data.ModData),
        typeof(global::Fentera.Data.ObjectiveChannelData),
        typeof(global::Fentera.Data.ObjectiveData),
        typeof(global::Fentera.Data.PlayerData),
        typeof(global::Fentera.Data.PlayerDeckData),
        typeof(global::Fentera.Data.ProfileCollectionData),
        typeof(global::Fentera.Data.ProfileData),
        typeof(global::Fentera.Data.QuestCardMetaModifierData),
        typeof(global::Fentera.Data.SaveData),
        typeof(global::Fentera.Data.ScoreData),
        typeof(global::Fentera.Data.ScoreItemData),
        typeof(global::Fentera.Data.SlotData),
        typeof(global::Fentera.Data.SpiceData),
        typeof(global::Fentera.Data.SuitData),
        typeof(global::Fentera.Data.TokenInstanceData),
        typeof(global::Fentera.Data.TokenOwnerData),
        typeof(global::Fentera.Data.TrialData),
        typeof(global::Fentera.Data.TrialOutcomeData),
        typeof(global::Fentera.Data.VoiceClipData),
        typeof(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>>),
        typeof(global::System.Collections.Generic.KeyValuePair<string, int>),
        typeof(global::System.Collections.Generic.KeyValuePair<string, string>),
        typeof(global::System.Collections.Generic.KeyValuePair<string, float>),
        typeof(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>>),
        typeof(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.VoiceClipData>),
        typeof(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData>),
        typeof(global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>>),
    };

    /// <summary>
    /// The constructor has no work to do here. The type table and every Write and Read overload in
    /// this part are static and keep nothing between calls, so the same overloads serve any number
    /// of nested objects in one stream.
    /// </summary>
    public DorvaLor() {
    }

    /// <summary>
    /// The int value has no null form, so field 2 is always written, even when it is 0.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<string, int> obj, global::ProtoBuf.ProtoWriter dest) {
        // A null key writes no field 1, so the pair then carries only its value. The dictionary
        // readers below drop any pair that arrives without a key.
        string key = obj.Key;
        if (key != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(key, dest);
        }
        int value = obj.Value;
        // Field 2 as a varint has the one-byte header (2 << 3) | 0 = 16. Values 0 to 127 then take
        // one more byte, and 128 takes two (128, 1). A negative int is sign-extended to ten bytes,
        // following the protobuf int32 rule.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value, dest);
    }

    /// <summary>
    /// The list is written element by element as repeated field-2 entries. A null list and an
    /// empty list both write none.
    /// </summary>
    private static void Write(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>> obj, global::ProtoBuf.ProtoWriter dest) {
        // As in the int pair, the key is optional on the wire. When the key is null, only the list
        // entries follow.
        string key = obj.Key;
        if (key != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(key, dest);
        }
        global::System.Collections.Generic.List<int> value = obj.Value;
        if (value != null) {
            // Elements go out unpacked, each with its own header. A list [3, 7] therefore follows
            // the key as the bytes 16, 3, 16, 7, and the element order in the stream is the list
            // order.
            foreach (int value2 in value) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(value2, dest);
            }
        }
    }

    /// <summary>
    /// Reads a string key and appends every field-2 int to the list in obj's value, creating the
    /// list only when there is none.
    /// </summary>
    private static global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>> Read(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>> obj, global::ProtoBuf.ProtoReader source) {
        // Starting from obj's key and list means Read merges into the pair it is given. The
        // dictionary readers pass default, so both start as null and each entry is read from
        // scratch.
        string k = obj.Key;
        global::System.Collections.Generic.List<int> v = obj.Value;
        int fieldNumber;
        // ReadFieldHeader returns 0 once the reader reaches the end of the pair's length-prefixed
        // sub-item. The loop therefore stops there and never runs into the next dictionary entry.
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmpk = source.ReadString();
                    // If field 1 occurs twice in one pair, the later key wins, because each read
                    // simply replaces k.
                    if (tmpk != null) k = tmpk;
                    break;
                case 2:
                    if (v == null) v = new global::System.Collections.Generic.List<int>();
                    // FieldNumber still holds 2 here. TryReadFieldHeader below consumes the next
                    // header only while it is field 2 again, and any other field is left for the
                    // outer loop.
                    int len__v = source.FieldNumber;
                    do {v.Add(source.ReadInt32());} while (source.TryReadFieldHeader(len__v));
                    break;
                default:
                    // Fields this pair does not know are skipped by their wire type, so extra
                    // fields in the data do not stop the read or throw.
                    source.SkipField();
                    break;
            }
        }
        // KeyValuePair cannot be changed in place, so the result is a new pair built from the
        // merged key and list. If no field 2 arrived, the list is still null here, and the
        // dictionary readers turn that into an empty list.
        obj = new global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>>(k, v);
        return obj;
    }

    // The Write and Read pairs below share these rules. A type's fields are numbered from 1 in
    // the order its Write writes them, and Read uses the same numbers. Value types are always
    // written, even when 0 or false, so a field whose constructor sets another default still
    // reads back as saved. A null string or object writes nothing and reads back as the default
    // of a new object. A list writes one field entry per element, so an empty list writes nothing
    // and reads back as the empty list a new object starts with. A dictionary writes each entry as
    // a length-prefixed key-value pair. Read merges into obj when one is given and makes a new
    // object otherwise.

    private static void Write(global::Fentera.Data.AnalyticsData obj, global::ProtoBuf.ProtoWriter dest) {
        // A list of three ids whose middle entry is null writes two field-1 strings. It reads back
        // as a two-item list, so the ids after the null move down one place.
        global::System.Collections.Generic.List<string> value1 = obj.EncounterIds;
        if (value1 != null) {
            foreach (string item1 in value1) {
                // WriteString rejects null, and a null entry has nothing to keep.
                if (item1 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(item1, dest);
            }
        }
    }

    /// <summary>
    /// Ids are appended after any already in obj.EncounterIds. Reading into an object that still
    /// holds ids keeps those ids ahead of the stored ones rather than replacing them.
    /// </summary>
    private static global::Fentera.Data.AnalyticsData Read(global::Fentera.Data.AnalyticsData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.AnalyticsData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    if (obj.EncounterIds == null) obj.EncounterIds = new global::System.Collections.Generic.List<string>();
                    int field1 = source.FieldNumber;
                    // The do-while takes every consecutive field-1 string in one pass. If field-1
                    // entries are interleaved with other fields, the outer loop comes back to this
                    // case and keeps appending to the same list.
                    do {obj.EncounterIds.Add(source.ReadString());} while (source.TryReadFieldHeader(field1));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.BlackboardData obj, global::ProtoBuf.ProtoWriter dest) {
        // Json is carried as one opaque string; this method neither parses nor checks its content.
        string value1 = obj.Json;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
    }

    private static global::Fentera.Data.BlackboardData Read(global::Fentera.Data.BlackboardData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.BlackboardData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    // When the data holds no field 1, Json keeps whatever obj held. Merging into
                    // an existing BlackboardData therefore leaves its text in place.
                    if (tmp1 != null) obj.Json = tmp1;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Id and PlayerDeckData appear only when non-null. Story, TimesAttempted and TimesCompleted
    /// are present in every record, in the field order 1 to 5 that Read's cases use.
    /// </summary>
    private static void Write(global::Fentera.Data.ChallengeData obj, global::ProtoBuf.ProtoWriter dest) {
        string value1 = obj.Id;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
        // A false Story still costs two bytes, header 16 and value 0. True is written as the value
        // byte 1.
        bool value2 = obj.Story;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value2, dest);
        int value3 = obj.TimesAttempted;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value3, dest);
        int value4 = obj.TimesCompleted;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value4, dest);
        global::Fentera.Data.PlayerDeckData value5 = obj.PlayerDeckData;
        if (value5 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
            // StartSubItem opens a length-prefixed record, and EndSubItem closes it and settles
            // the length once the child's bytes are known. The two calls must bracket the child's
            // Write exactly. Every nested write in this part follows the same order: header,
            // start, write, end.
            global::ProtoBuf.SubItemToken token5 = global::ProtoBuf.ProtoWriter.StartSubItem(value5, dest);
            Write(value5, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token5, dest);
        }
    }

    /// <summary>
    /// Fields may arrive in any order, and each case handles one of them. The loop ends at the end
    /// of this record's sub-item, or at the end of the stream for an outermost read.
    /// </summary>
    private static global::Fentera.Data.ChallengeData Read(global::Fentera.Data.ChallengeData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ChallengeData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.Id = tmp1;
                    break;
                case 2:
                    obj.Story = source.ReadBoolean();
                    break;
                case 3:
                    // ReadInt32 decodes the varint that Write produced. A negative count comes
                    // back negative because int32 varints are sign-extended, not zigzag-encoded.
                    obj.TimesAttempted = source.ReadInt32();
                    break;
                case 4:
                    obj.TimesCompleted = source.ReadInt32();
                    break;
                case 5:
                    // StartSubItem reads the length prefix and limits the reader to it, so the
                    // nested Read stops at the deck's end. EndSubItem then restores the outer
                    // limit before this loop reads its next header.
                    global::ProtoBuf.SubItemToken token5 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // Passing obj.PlayerDeckData lets the nested Read merge into the deck obj
                    // already holds. If obj has none, the nested Read builds a new one.
                    global::Fentera.Data.PlayerDeckData tmp5 = Read(obj.PlayerDeckData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token5, source);
                    if (tmp5 != null) obj.PlayerDeckData = tmp5;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// A null GoldTokenId writes no field 2 at all, while SilverToken is present as field 3 in
    /// every record. The two tokens are therefore stored in different shapes: one optional, one
    /// always present.
    /// </summary>
    private static void Write(global::Fentera.Data.ChallengeResultData obj, global::ProtoBuf.ProtoWriter dest) {
        string value1 = obj.ChallengeId;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
        string value2 = obj.GoldTokenId;
        if (value2 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value2, dest);
        }
        bool value3 = obj.SilverToken;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value3, dest);
    }

    /// <summary>
    /// Returns obj itself after merging, or a new ChallengeResultData when obj is null. A caller
    /// that passes an object can use either its own reference or the return value.
    /// </summary>
    private static global::Fentera.Data.ChallengeResultData Read(global::Fentera.Data.ChallengeResultData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ChallengeResultData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.ChallengeId = tmp1;
                    break;
                case 2:
                    string tmp2 = source.ReadString();
                    // A missing field 2 leaves GoldTokenId as obj had it. On a newly made object
                    // it stays at whatever the constructor gave it.
                    if (tmp2 != null) obj.GoldTokenId = tmp2;
                    break;
                case 3:
                    obj.SilverToken = source.ReadBoolean();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.ChallengeSaveData obj, global::ProtoBuf.ProtoWriter dest) {
        // Version is the first field written, and every ChallengeSaveData record starts with it.
        // It costs header 8 plus one byte for values up to 127. Read does not rely on this
        // position, since it accepts fields in any order.
        int value1 = obj.Version;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value1, dest);
        global::System.Collections.Generic.List<global::Fentera.Data.ObjectiveChannelData> value2 = obj.ObjectiveChannelData;
        if (value2 != null) {
            foreach (global::Fentera.Data.ObjectiveChannelData item2 in value2) {
                // Null channels are skipped, so the list reads back shorter by the number of
                // nulls. Each channel still carries its own Index field, so the channel number
                // survives that shift.
                if (item2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(item2, dest);
                Write(item2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token2, dest);
            }
        }
        // DungeonData is a single optional sub-item at field 3, written through its own overload.
        global::Fentera.Data.DungeonData value3 = obj.DungeonData;
        if (value3 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoWriter.StartSubItem(value3, dest);
            Write(value3, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token3, dest);
        }
        // Timer is a float sent as Fixed32, four little-endian bytes. With its header 37, which is
        // (4 << 3) | 5, it costs five bytes whatever its value.
        float value4 = obj.Timer;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value4, dest);
        global::Fentera.Data.CardData value5 = obj.CampfireCardData;
        if (value5 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token5 = global::ProtoBuf.ProtoWriter.StartSubItem(value5, dest);
            // CampfireCardData goes through the CardData overload, so this sub-item has whatever
            // layout that overload gives a card.
            Write(value5, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token5, dest);
        }
        string value6 = obj.ChallengeSet;
        if (value6 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value6, dest);
        }
    }

    private static global::Fentera.Data.ChallengeSaveData Read(global::Fentera.Data.ChallengeSaveData obj, global::ProtoBuf.ProtoReader source) {
        // When obj is given, its lists keep their existing items and the ones read are appended
        // after them. Scalar fields are overwritten only when they appear in the data.
        if (obj == null) obj = new global::Fentera.Data.ChallengeSaveData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.Version = source.ReadInt32();
                    break;
                case 2:
                    if (obj.ObjectiveChannelData == null) obj.ObjectiveChannelData = new global::System.Collections.Generic.List<global::Fentera.Data.ObjectiveChannelData>();
                    int field2 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Each channel is read into a fresh object because null is passed as obj,
                        // so list items never merge with earlier ones. They are added in stream
                        // order after the list's existing items.
                        global::Fentera.Data.ObjectiveChannelData item2 = Read((global::Fentera.Data.ObjectiveChannelData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token2, source);
                        obj.ObjectiveChannelData.Add(item2);
                    } while (source.TryReadFieldHeader(field2));
                    break;
                case 3:
                    global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // The stored dungeon merges into obj.DungeonData when obj already has one,
                    // instead of replacing it.
                    global::Fentera.Data.DungeonData tmp3 = Read(obj.DungeonData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token3, source);
                    if (tmp3 != null) obj.DungeonData = tmp3;
                    break;
                case 4:
                    // ReadSingle expects the Fixed32 form that Write uses for Timer. If the
                    // field's type changes, both sides must change together.
                    obj.Timer = source.ReadSingle();
                    break;
                case 5:
                    global::ProtoBuf.SubItemToken token5 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // The campfire card merges into obj.CampfireCardData through the CardData
                    // overload, the same one Write used to store it.
                    global::Fentera.Data.CardData tmp5 = Read(obj.CampfireCardData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token5, source);
                    if (tmp5 != null) obj.CampfireCardData = tmp5;
                    break;
                case 6:
                    string tmp6 = source.ReadString();
                    if (tmp6 != null) obj.ChallengeSet = tmp6;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.ChallengeStatsData obj, global::ProtoBuf.ProtoWriter dest) {
        // The record holds nothing but the stats list. An object whose list is null or empty
        // writes a zero-length record, which reads back as a new ChallengeStatsData carrying
        // whatever list its constructor gives it.
        global::System.Collections.Generic.List<global::Fentera.Data.CombatStatsData> value1 = obj.CombatStatsData;
        if (value1 != null) {
            foreach (global::Fentera.Data.CombatStatsData item1 in value1) {
                if (item1 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoWriter.StartSubItem(item1, dest);
                Write(item1, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token1, dest);
            }
        }
    }

    private static global::Fentera.Data.ChallengeStatsData Read(global::Fentera.Data.ChallengeStatsData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ChallengeStatsData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    if (obj.CombatStatsData == null) obj.CombatStatsData = new global::System.Collections.Generic.List<global::Fentera.Data.CombatStatsData>();
                    int field1 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Each CombatStatsData entry is read into a new object and appended.
                        // Reading the same data twice into one ChallengeStatsData therefore
                        // doubles the list.
                        global::Fentera.Data.CombatStatsData item1 = Read((global::Fentera.Data.CombatStatsData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token1, source);
                        obj.CombatStatsData.Add(item1);
                    } while (source.TryReadFieldHeader(field1));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.CombatStatsData obj, global::ProtoBuf.ProtoWriter dest) {
        // Field numbers 1 to 17 follow this write order, mixing single values and lists. Read
        // matches on these numbers, not on position, so a new field has to take a new number
        // rather than be inserted between existing ones.
        float value1 = obj.PlayerTotalDamage;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value1, dest);
        int value2 = obj.PlayerWeaponAbilityUse;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value2, dest);
        int value3 = obj.PlayerArtifactAbilityUse;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value3, dest);
        // Int lists are written unpacked. PlayerProneFinisher [1, 2, 3] writes 32, 1, 32, 2, 32,
        // 3, where each header is (4 << 3) | 0 = 32.
        global::System.Collections.Generic.List<int> value4 = obj.PlayerProneFinisher;
        if (value4 != null) {
            foreach (int item4 in value4) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(item4, dest);
            }
        }
        global::System.Collections.Generic.List<int> value5 = obj.PlayerFlurryFinisher;
        if (value5 != null) {
            foreach (int item5 in value5) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(item5, dest);
            }
        }
        global::System.Collections.Generic.List<int> value6 = obj.PlayerRiposte;
        if (value6 != null) {
            foreach (int item6 in value6) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(item6, dest);
            }
        }
        global::System.Collections.Generic.List<int> value7 = obj.PlayerArmourBreak;
        if (value7 != null) {
            foreach (int item7 in value7) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(item7, dest);
            }
        }
        global::System.Collections.Generic.List<int> value8 = obj.PlayerHitBy;
        if (value8 != null) {
            foreach (int item8 in value8) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(item8, dest);
            }
        }
        global::System.Collections.Generic.List<int> value9 = obj.PlayerCounter;
        if (value9 != null) {
            foreach (int item9 in value9) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(item9, dest);
            }
        }
        global::System.Collections.Generic.List<int> value10 = obj.PlayerReflect;
        if (value10 != null) {
            foreach (int item10 in value10) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(item10, dest);
            }
        }
        // EnemyAISpawned is a single int placed between the list fields 10 and 12. The numbering
        // follows this write order, not the kind of value.
        int value11 = obj.EnemyAISpawned;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value11, dest);
        global::System.Collections.Generic.List<int> value12 = obj.EnemyAIKilled;
        if (value12 != null) {
            foreach (int item12 in value12) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(item12, dest);
            }
        }
        int value13 = obj.FriendlyAISpawned;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value13, dest);
        global::System.Collections.Generic.List<int> value14 = obj.FriendlyAIKilled;
        if (value14 != null) {
            foreach (int item14 in value14) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.Variant, dest);
                global::ProtoBuf.ProtoWriter.WriteInt32(item14, dest);
            }
        }
        // EnemyCreatureTypes is a plain int at field 15. That is the last field number whose
        // varint header still fits in one byte: (15 << 3) | 0 = 120.
        int value15 = obj.EnemyCreatureTypes;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value15, dest);
        // Field 16 is the first whose header needs two bytes. (16 << 3) | 2 = 130 is written as
        // the varint bytes 130, 1, and every ItemKillTally entry repeats those two bytes before
        // its length.
        global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<int>> value16 = obj.ItemKillTally;
        if (value16 != null) {
            // Each entry is its own length-prefixed pair, field 1 the key and field 2 the value.
            foreach (global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>> pair16 in value16) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.String, dest);
                // The entry is a struct pair, not one of the model's objects, so no instance is
                // handed to StartSubItem.
                global::ProtoBuf.SubItemToken token16 = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                // Writes the key and then each int of the list through the KeyValuePair<string,
                // List<int>> overload above, all inside this entry's own length prefix.
                Write(pair16, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token16, dest);
            }
        }
        // ItemHitTally uses the same entry layout as ItemKillTally, at field 17. Only the field
        // number tells the two dictionaries apart.
        global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<int>> value17 = obj.ItemHitTally;
        if (value17 != null) {
            // Each entry is its own length-prefixed pair, field 1 the key and field 2 the value.
            foreach (global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>> pair17 in value17) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token17 = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                Write(pair17, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token17, dest);
            }
        }
    }

    private static global::Fentera.Data.CombatStatsData Read(global::Fentera.Data.CombatStatsData obj, global::ProtoBuf.ProtoReader source) {
        // Returns obj after merging, creating it first when null. Every int list and both
        // dictionaries are created on their first entry only and are otherwise extended.
        if (obj == null) obj = new global::Fentera.Data.CombatStatsData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // PlayerTotalDamage must arrive as Fixed32, because ReadSingle reads a
                    // four-byte float.
                    obj.PlayerTotalDamage = source.ReadSingle();
                    break;
                case 2:
                    obj.PlayerWeaponAbilityUse = source.ReadInt32();
                    break;
                case 3:
                    obj.PlayerArtifactAbilityUse = source.ReadInt32();
                    break;
                case 4:
                    // The list is created only when obj has none, and then each consecutive
                    // field-4 int is appended. The same pattern repeats for every int list that
                    // follows, each with its own field number.
                    if (obj.PlayerProneFinisher == null) obj.PlayerProneFinisher = new global::System.Collections.Generic.List<int>();
                    int field4 = source.FieldNumber;
                    do {obj.PlayerProneFinisher.Add(source.ReadInt32());} while (source.TryReadFieldHeader(field4));
                    break;
                case 5:
                    if (obj.PlayerFlurryFinisher == null) obj.PlayerFlurryFinisher = new global::System.Collections.Generic.List<int>();
                    int field5 = source.FieldNumber;
                    do {obj.PlayerFlurryFinisher.Add(source.ReadInt32());} while (source.TryReadFieldHeader(field5));
                    break;
                case 6:
                    if (obj.PlayerRiposte == null) obj.PlayerRiposte = new global::System.Collections.Generic.List<int>();
                    int field6 = source.FieldNumber;
                    do {obj.PlayerRiposte.Add(source.ReadInt32());} while (source.TryReadFieldHeader(field6));
                    break;
                case 7:
                    if (obj.PlayerArmourBreak == null) obj.PlayerArmourBreak = new global::System.Collections.Generic.List<int>();
                    int field7 = source.FieldNumber;
                    do {obj.PlayerArmourBreak.Add(source.ReadInt32());} while (source.TryReadFieldHeader(field7));
                    break;
                case 8:
                    if (obj.PlayerHitBy == null) obj.PlayerHitBy = new global::System.Collections.Generic.List<int>();
                    int field8 = source.FieldNumber;
                    do {obj.PlayerHitBy.Add(source.ReadInt32());} while (source.TryReadFieldHeader(field8));
                    break;
                case 9:
                    if (obj.PlayerCounter == null) obj.PlayerCounter = new global::System.Collections.Generic.List<int>();
                    int field9 = source.FieldNumber;
                    do {obj.PlayerCounter.Add(source.ReadInt32());} while (source.TryReadFieldHeader(field9));
                    break;
                case 10:
                    if (obj.PlayerReflect == null) obj.PlayerReflect = new global::System.Collections.Generic.List<int>();
                    int field10 = source.FieldNumber;
                    do {obj.PlayerReflect.Add(source.ReadInt32());} while (source.TryReadFieldHeader(field10));
                    break;
                case 11:
                    obj.EnemyAISpawned = source.ReadInt32();
                    break;
                case 12:
                    if (obj.EnemyAIKilled == null) obj.EnemyAIKilled = new global::System.Collections.Generic.List<int>();
                    int field12 = source.FieldNumber;
                    do {obj.EnemyAIKilled.Add(source.ReadInt32());} while (source.TryReadFieldHeader(field12));
                    break;
                case 13:
                    obj.FriendlyAISpawned = source.ReadInt32();
                    break;
                case 14:
                    if (obj.FriendlyAIKilled == null) obj.FriendlyAIKilled = new global::System.Collections.Generic.List<int>();
                    int field14 = source.FieldNumber;
                    do {obj.FriendlyAIKilled.Add(source.ReadInt32());} while (source.TryReadFieldHeader(field14));
                    break;
                case 15:
                    obj.EnemyCreatureTypes = source.ReadInt32();
                    break;
                case 16:
                    // The dictionary is kept once made, and entries are set through the indexer. A
                    // key that appears twice keeps the later list instead of throwing, as
                    // Dictionary.Add would.
                    if (obj.ItemKillTally == null) obj.ItemKillTally = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<int>>();
                    int field16 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token16 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Passing default starts the pair with a null key and a null list, so
                        // nothing carries over from one entry into the next.
                        global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>> pair16 = Read(default(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>>), source);
                        // A pair that carried a key but no ints is stored with a new empty list by
                        // the fallback below, so reading never puts a null list into the
                        // dictionary.
                        global::ProtoBuf.ProtoReader.EndSubItem(token16, source);
                        // A dictionary cannot hold a null key, so a pair without one is dropped.
                        if (pair16.Key != null) obj.ItemKillTally[pair16.Key] = pair16.Value ?? new global::System.Collections.Generic.List<int>();
                    } while (source.TryReadFieldHeader(field16));
                    break;
                case 17:
                    // Same layout and rules as ItemKillTally: the dictionary is created on first
                    // entry, later duplicates win, missing lists become empty and keyless pairs
                    // are dropped.
                    if (obj.ItemHitTally == null) obj.ItemHitTally = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<int>>();
                    int field17 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token17 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>> pair17 = Read(default(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<int>>), source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token17, source);
                        // A dictionary cannot hold a null key, so a pair without one is dropped.
                        if (pair17.Key != null) obj.ItemHitTally[pair17.Key] = pair17.Value ?? new global::System.Collections.Generic.List<int>();
                    } while (source.TryReadFieldHeader(field17));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// There are no fields to write, so the record is empty. As a child it costs only its header
    /// and a zero length byte.
    /// </summary>
    private static void Write(global::Fentera.Data.CompanionStatsData obj, global::ProtoBuf.ProtoWriter dest) {
    }

    /// <summary>
    /// Every field in the data falls to the default case and is skipped. This returns obj
    /// untouched, or a new CompanionStatsData when obj is null.
    /// </summary>
    private static global::Fentera.Data.CompanionStatsData Read(global::Fentera.Data.CompanionStatsData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.CompanionStatsData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.CustomisationData obj, global::ProtoBuf.ProtoWriter dest) {
        // Each choice is an int followed by its bool flag: Gender and GenderSet, Ethnicity and
        // EthnicitySet, and so on up to HairColour and HairColourSet, as fields 1 to 12 in pairs.
        // Values and flags are independent fields, so a value of 0 reads back as 0 together with
        // whichever flag was saved.
        int value1 = obj.Gender;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value1, dest);
        bool value2 = obj.GenderSet;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value2, dest);
        int value3 = obj.Ethnicity;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value3, dest);
        bool value4 = obj.EthnicitySet;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value4, dest);
        int value5 = obj.Style;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value5, dest);
        bool value6 = obj.StyleSet;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value6, dest);
        int value7 = obj.Sigil;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value7, dest);
        bool value8 = obj.SigilSet;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value8, dest);
        int value9 = obj.Colour;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value9, dest);
        bool value10 = obj.ColourSet;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value10, dest);
        int value11 = obj.HairColour;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value11, dest);
        bool value12 = obj.HairColourSet;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value12, dest);
    }

    /// <summary>
    /// Each case is a plain assignment. If a field occurs twice, the later one wins, and fields
    /// absent from the data keep the values obj already held.
    /// </summary>
    private static global::Fentera.Data.CustomisationData Read(global::Fentera.Data.CustomisationData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.CustomisationData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.Gender = source.ReadInt32();
                    break;
                case 2:
                    obj.GenderSet = source.ReadBoolean();
                    break;
                case 3:
                    obj.Ethnicity = source.ReadInt32();
                    break;
                case 4:
                    obj.EthnicitySet = source.ReadBoolean();
                    break;
                case 5:
                    obj.Style = source.ReadInt32();
                    break;
                case 6:
                    obj.StyleSet = source.ReadBoolean();
                    break;
                case 7:
                    obj.Sigil = source.ReadInt32();
                    break;
                case 8:
                    obj.SigilSet = source.ReadBoolean();
                    break;
                case 9:
                    obj.Colour = source.ReadInt32();
                    break;
                case 10:
                    obj.ColourSet = source.ReadBoolean();
                    break;
                case 11:
                    obj.HairColour = source.ReadInt32();
                    break;
                case 12:
                    obj.HairColourSet = source.ReadBoolean();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Only EnumType is stored. A null EnumType leaves the record empty, and Read then leaves
    /// EnumType as obj had it.
    /// </summary>
    private static void Write(global::Fentera.Data.EnumHintAttribute obj, global::ProtoBuf.ProtoWriter dest) {
        global::System.Type value1 = obj.EnumType;
        if (value1 != null) {
            // The type is stored by its assembly-qualified name, which Type.GetType resolves on
            // reading.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1.AssemblyQualifiedName, dest);
        }
    }

    private static global::Fentera.Data.EnumHintAttribute Read(global::Fentera.Data.EnumHintAttribute obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.EnumHintAttribute();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    // GetType with throwOnError false returns null for a name it cannot resolve,
                    // for instance when that assembly is not loaded. That null overwrites
                    // obj.EnumType; only a missing field keeps the old Type.
                    if (tmp1 != null) obj.EnumType = global::System.Type.GetType(tmp1, false);
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.EquipmentData obj, global::ProtoBuf.ProtoWriter dest) {
        // Id is optional and Count is not, so every EquipmentData record holds at least the two
        // bytes of field 2.
        string value1 = obj.Id;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
        // A Count of 300 is written as header 16 and then the varint bytes 172, 2. 300 is 44 plus
        // 2 times 128, and the low byte carries the continuation bit: 44 + 128 = 172.
        int value2 = obj.Count;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value2, dest);
    }

    private static global::Fentera.Data.EquipmentData Read(global::Fentera.Data.EquipmentData obj, global::ProtoBuf.ProtoReader source) {
        // Reads into obj or into a new EquipmentData. The list holders ProfileData and SaveData
        // pass null, so each of their entries gets its own object.
        if (obj == null) obj = new global::Fentera.Data.EquipmentData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.Id = tmp1;
                    break;
                case 2:
                    obj.Count = source.ReadInt32();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// No fields are stored, so the record is empty and costs only its header and a zero length
    /// when nested.
    /// </summary>
    private static void Write(global::Fentera.Data.GameData obj, global::ProtoBuf.ProtoWriter dest) {
    }

    /// <summary>
    /// All incoming fields are skipped, so any data under this type is dropped. obj, or a new
    /// GameData, comes back unchanged.
    /// </summary>
    private static global::Fentera.Data.GameData Read(global::Fentera.Data.GameData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.GameData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.KeyData obj, global::ProtoBuf.ProtoWriter dest) {
        // Ints and Strings go out in that order as repeated fields 1 and 2. Within each, the entry
        // order follows the dictionary's enumeration, which Read does not rely on.
        global::System.Collections.Generic.Dictionary<string, int> value1 = obj.Ints;
        if (value1 != null) {
            // Each entry is its own length-prefixed pair, field 1 the key and field 2 the value.
            foreach (global::System.Collections.Generic.KeyValuePair<string, int> pair1 in value1) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                Write(pair1, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token1, dest);
            }
        }
        // A null Strings dictionary writes nothing for field 2, exactly like an empty one.
        global::System.Collections.Generic.Dictionary<string, string> value2 = obj.Strings;
        if (value2 != null) {
            // Each entry is its own length-prefixed pair, field 1 the key and field 2 the value.
            foreach (global::System.Collections.Generic.KeyValuePair<string, string> pair2 in value2) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                Write(pair2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token2, dest);
            }
        }
    }

    /// <summary>
    /// Reading into an existing KeyData adds to its dictionaries rather than clearing them. Keys
    /// that are not in the data keep their old values.
    /// </summary>
    private static global::Fentera.Data.KeyData Read(global::Fentera.Data.KeyData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.KeyData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    if (obj.Ints == null) obj.Ints = new global::System.Collections.Generic.Dictionary<string, int>();
                    int field1 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::System.Collections.Generic.KeyValuePair<string, int> pair1 = Read(default(global::System.Collections.Generic.KeyValuePair<string, int>), source);
                        // Entries are set through the indexer, so a key that occurs twice in the
                        // data takes the later value.
                        global::ProtoBuf.ProtoReader.EndSubItem(token1, source);
                        // A dictionary cannot hold a null key, so a pair without one is dropped.
                        if (pair1.Key != null) obj.Ints[pair1.Key] = pair1.Value;
                    } while (source.TryReadFieldHeader(field1));
                    break;
                case 2:
                    if (obj.Strings == null) obj.Strings = new global::System.Collections.Generic.Dictionary<string, string>();
                    int field2 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Only the key is checked here. A pair whose value is null is stored with
                        // a null value, since Strings has no fallback like the list dictionaries
                        // do.
                        global::System.Collections.Generic.KeyValuePair<string, string> pair2 = Read(default(global::System.Collections.Generic.KeyValuePair<string, string>), source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token2, source);
                        // A dictionary cannot hold a null key, so a pair without one is dropped.
                        if (pair2.Key != null) obj.Strings[pair2.Key] = pair2.Value;
                    } while (source.TryReadFieldHeader(field2));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.ModData obj, global::ProtoBuf.ProtoWriter dest) {
        // Name is the only field, and a null Name gives an empty record.
        string value1 = obj.Name;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
    }

    /// <summary>
    /// SlotData reads each mod with null as obj, so a fresh ModData is made here for every entry in
    /// its Mods list.
    /// </summary>
    private static global::Fentera.Data.ModData Read(global::Fentera.Data.ModData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ModData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.Name = tmp1;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.ObjectiveChannelData obj, global::ProtoBuf.ProtoWriter dest) {
        // Index is stored inside each channel. A channel therefore keeps its number even when a
        // null channel before it in ChallengeSaveData's list was skipped.
        int value1 = obj.Index;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value1, dest);
        global::System.Collections.Generic.List<global::Fentera.Data.ObjectiveData> value2 = obj.ObjectiveData;
        if (value2 != null) {
            foreach (global::Fentera.Data.ObjectiveData item2 in value2) {
                // Null objectives are skipped. When nulls were present, positions in the read-back
                // list differ from the saved ones.
                if (item2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(item2, dest);
                Write(item2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token2, dest);
            }
        }
    }

    /// <summary>
    /// Merges into obj when given. The ChallengeSaveData reader always passes null, so each channel
    /// from there starts as a new ObjectiveChannelData.
    /// </summary>
    private static global::Fentera.Data.ObjectiveChannelData Read(global::Fentera.Data.ObjectiveChannelData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ObjectiveChannelData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.Index = source.ReadInt32();
                    break;
                case 2:
                    if (obj.ObjectiveData == null) obj.ObjectiveData = new global::System.Collections.Generic.List<global::Fentera.Data.ObjectiveData>();
                    int field2 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Each objective is a fresh object, appended in stream order after any
                        // objectives already in obj.ObjectiveData.
                        global::Fentera.Data.ObjectiveData item2 = Read((global::Fentera.Data.ObjectiveData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token2, source);
                        obj.ObjectiveData.Add(item2);
                    } while (source.TryReadFieldHeader(field2));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.ObjectiveData obj, global::ProtoBuf.ProtoWriter dest) {
        // State is the only field. As an element of ObjectiveChannelData's list, State 2 becomes
        // header 18, which is (2 << 3) | 2, then length 2, then the sub-item bytes 8, 2.
        int value1 = obj.State;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value1, dest);
    }

    private static global::Fentera.Data.ObjectiveData Read(global::Fentera.Data.ObjectiveData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ObjectiveData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.State = source.ReadInt32();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.PlayerData obj, global::ProtoBuf.ProtoWriter dest) {
        // Every float here is Fixed32 and every int a varint, and all 22 numeric fields are
        // written each time. A PlayerData record therefore always holds all of them, whatever
        // their values.
        float value1 = obj.MaxHealth;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value1, dest);
        float value2 = obj.Health;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value2, dest);
        int value3 = obj.Food;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value3, dest);
        int value4 = obj.Gold;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value4, dest);
        int value5 = obj.Fame;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value5, dest);
        float value6 = obj.DefenceArmour;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value6, dest);
        float value7 = obj.DefenceHelm;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value7, dest);
        float value8 = obj.DefenceShield;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value8, dest);
        float value9 = obj.DefenceRings;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value9, dest);
        float value10 = obj.DefenceTotal;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value10, dest);
        float value11 = obj.TotalHealingEating;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value11, dest);
        float value12 = obj.TotalHealingFortune;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value12, dest);
        float value13 = obj.TotalHealingCombat;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value13, dest);
        float value14 = obj.TotalHealingOther;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value14, dest);
        float value15 = obj.TotalDamageEating;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value15, dest);
        // From field 16 on, each header takes two bytes. TotalDamageFortune's header is (16 << 3)
        // | 5 = 133, written as 133, 1.
        float value16 = obj.TotalDamageFortune;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value16, dest);
        float value17 = obj.TotalDamageCombat;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value17, dest);
        float value18 = obj.TotalDamageOther;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(18, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value18, dest);
        int value19 = obj.TotalFood;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(19, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value19, dest);
        int value20 = obj.TotalGold;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(20, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value20, dest);
        int value21 = obj.TotalFame;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(21, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value21, dest);
        int value22 = obj.EncounterCounter;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(22, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value22, dest);
        // RunScore is a single nested ScoreData record and is left out when null.
        global::Fentera.Data.ScoreData value23 = obj.RunScore;
        if (value23 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(23, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token23 = global::ProtoBuf.ProtoWriter.StartSubItem(value23, dest);
            Write(value23, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token23, dest);
        }
        // LastShieldCardData goes through the CardData overload, so its layout is whatever that
        // overload writes for a card.
        global::Fentera.Data.CardData value24 = obj.LastShieldCardData;
        if (value24 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(24, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token24 = global::ProtoBuf.ProtoWriter.StartSubItem(value24, dest);
            Write(value24, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token24, dest);
        }
        // Null owners are skipped, so the list reads back without them and later owners move up.
        global::System.Collections.Generic.List<global::Fentera.Data.TokenOwnerData> value25 = obj.TokenOwnerData;
        if (value25 != null) {
            foreach (global::Fentera.Data.TokenOwnerData item25 in value25) {
                if (item25 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(25, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token25 = global::ProtoBuf.ProtoWriter.StartSubItem(item25, dest);
                Write(item25, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token25, dest);
            }
        }
        // GoldTokenLost is the last field. As a bool it is present in every record, and false is
        // written as the value byte 0.
        bool value26 = obj.GoldTokenLost;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(26, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value26, dest);
    }

    /// <summary>
    /// Merges into obj or a new PlayerData. Numeric fields are replaced when present, the
    /// TokenOwnerData list is extended, and the two nested records merge into what obj already
    /// holds.
    /// </summary>
    private static global::Fentera.Data.PlayerData Read(global::Fentera.Data.PlayerData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.PlayerData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.MaxHealth = source.ReadSingle();
                    break;
                case 2:
                    obj.Health = source.ReadSingle();
                    break;
                case 3:
                    obj.Food = source.ReadInt32();
                    break;
                case 4:
                    obj.Gold = source.ReadInt32();
                    break;
                case 5:
                    obj.Fame = source.ReadInt32();
                    break;
                case 6:
                    obj.DefenceArmour = source.ReadSingle();
                    break;
                case 7:
                    obj.DefenceHelm = source.ReadSingle();
                    break;
                case 8:
                    obj.DefenceShield = source.ReadSingle();
                    break;
                case 9:
                    obj.DefenceRings = source.ReadSingle();
                    break;
                case 10:
                    obj.DefenceTotal = source.ReadSingle();
                    break;
                case 11:
                    obj.TotalHealingEating = source.ReadSingle();
                    break;
                case 12:
                    obj.TotalHealingFortune = source.ReadSingle();
                    break;
                case 13:
                    obj.TotalHealingCombat = source.ReadSingle();
                    break;
                case 14:
                    obj.TotalHealingOther = source.ReadSingle();
                    break;
                case 15:
                    obj.TotalDamageEating = source.ReadSingle();
                    break;
                case 16:
                    obj.TotalDamageFortune = source.ReadSingle();
                    break;
                case 17:
                    obj.TotalDamageCombat = source.ReadSingle();
                    break;
                case 18:
                    obj.TotalDamageOther = source.ReadSingle();
                    break;
                case 19:
                    obj.TotalFood = source.ReadInt32();
                    break;
                case 20:
                    obj.TotalGold = source.ReadInt32();
                    break;
                case 21:
                    obj.TotalFame = source.ReadInt32();
                    break;
                case 22:
                    obj.EncounterCounter = source.ReadInt32();
                    break;
                case 23:
                    global::ProtoBuf.SubItemToken token23 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // The stored score merges into obj.RunScore, so fields the stored score lacks
                    // keep obj's values.
                    global::Fentera.Data.ScoreData tmp23 = Read(obj.RunScore, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token23, source);
                    if (tmp23 != null) obj.RunScore = tmp23;
                    break;
                case 24:
                    global::ProtoBuf.SubItemToken token24 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.CardData tmp24 = Read(obj.LastShieldCardData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token24, source);
                    if (tmp24 != null) obj.LastShieldCardData = tmp24;
                    break;
                case 25:
                    if (obj.TokenOwnerData == null) obj.TokenOwnerData = new global::System.Collections.Generic.List<global::Fentera.Data.TokenOwnerData>();
                    int field25 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token25 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Each owner is read into a new object and appended after any owners obj
                        // already had.
                        global::Fentera.Data.TokenOwnerData item25 = Read((global::Fentera.Data.TokenOwnerData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token25, source);
                        obj.TokenOwnerData.Add(item25);
                    } while (source.TryReadFieldHeader(field25));
                    break;
                case 26:
                    obj.GoldTokenLost = source.ReadBoolean();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.PlayerDeckData obj, global::ProtoBuf.ProtoWriter dest) {
        // Four CardData lists share one element layout and differ only by field numbers 1 to 4.
        // Which list a card returns to rests solely on its field number.
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> value1 = obj.EncounterCardData;
        if (value1 != null) {
            foreach (global::Fentera.Data.CardData item1 in value1) {
                if (item1 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoWriter.StartSubItem(item1, dest);
                Write(item1, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token1, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> value2 = obj.EquipmentCardData;
        if (value2 != null) {
            foreach (global::Fentera.Data.CardData item2 in value2) {
                if (item2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(item2, dest);
                Write(item2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token2, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> value3 = obj.CompanionCardData;
        if (value3 != null) {
            foreach (global::Fentera.Data.CardData item3 in value3) {
                if (item3 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoWriter.StartSubItem(item3, dest);
                Write(item3, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token3, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> value4 = obj.LoadoutCardData;
        if (value4 != null) {
            foreach (global::Fentera.Data.CardData item4 in value4) {
                if (item4 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token4 = global::ProtoBuf.ProtoWriter.StartSubItem(item4, dest);
                Write(item4, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token4, dest);
            }
        }
        // The four Auto flags follow the lists as fields 5 to 8. Being bools, they are written
        // even when false, at one byte of header and one of value each.
        bool value5 = obj.AutoEncounter;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value5, dest);
        bool value6 = obj.AutoEquipment;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value6, dest);
        bool value7 = obj.AutoCompanion;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value7, dest);
        bool value8 = obj.AutoLoadout;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value8, dest);
    }

    /// <summary>
    /// Merges into obj or a new PlayerDeckData. The four card lists are created on first entry and
    /// extended, and the flags are replaced when present.
    /// </summary>
    private static global::Fentera.Data.PlayerDeckData Read(global::Fentera.Data.PlayerDeckData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.PlayerDeckData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    if (obj.EncounterCardData == null) obj.EncounterCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                    int field1 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Every card is read through the CardData overload with null as obj, so
                        // each element is new and of whatever type that overload returns.
                        global::Fentera.Data.CardData item1 = Read((global::Fentera.Data.CardData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token1, source);
                        obj.EncounterCardData.Add(item1);
                    } while (source.TryReadFieldHeader(field1));
                    break;
                case 2:
                    if (obj.EquipmentCardData == null) obj.EquipmentCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                    int field2 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData item2 = Read((global::Fentera.Data.CardData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token2, source);
                        obj.EquipmentCardData.Add(item2);
                    } while (source.TryReadFieldHeader(field2));
                    break;
                case 3:
                    if (obj.CompanionCardData == null) obj.CompanionCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                    int field3 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData item3 = Read((global::Fentera.Data.CardData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token3, source);
                        obj.CompanionCardData.Add(item3);
                    } while (source.TryReadFieldHeader(field3));
                    break;
                case 4:
                    if (obj.LoadoutCardData == null) obj.LoadoutCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                    int field4 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token4 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData item4 = Read((global::Fentera.Data.CardData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token4, source);
                        obj.LoadoutCardData.Add(item4);
                    } while (source.TryReadFieldHeader(field4));
                    break;
                case 5:
                    obj.AutoEncounter = source.ReadBoolean();
                    break;
                case 6:
                    obj.AutoEquipment = source.ReadBoolean();
                    break;
                case 7:
                    obj.AutoCompanion = source.ReadBoolean();
                    break;
                case 8:
                    obj.AutoLoadout = source.ReadBoolean();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.ProfileCollectionData obj, global::ProtoBuf.ProtoWriter dest) {
        // Slots go out first as field 1, one nested SlotData for each non-null slot, in list
        // order.
        global::System.Collections.Generic.List<global::Fentera.Data.SlotData> value1 = obj.Slots;
        if (value1 != null) {
            foreach (global::Fentera.Data.SlotData item1 in value1) {
                if (item1 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoWriter.StartSubItem(item1, dest);
                Write(item1, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token1, dest);
            }
        }
        // GlobalKeyData is a single optional KeyData at field 2. On reading it merges into any
        // KeyData obj already holds.
        global::Fentera.Data.KeyData value2 = obj.GlobalKeyData;
        if (value2 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(value2, dest);
            Write(value2, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token2, dest);
        }
        // ActivatedFreeAddons is a string list at field 3. Null entries in it are not kept.
        global::System.Collections.Generic.List<string> value3 = obj.ActivatedFreeAddons;
        if (value3 != null) {
            foreach (string item3 in value3) {
                // WriteString rejects null, and a null entry has nothing to keep.
                if (item3 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(item3, dest);
            }
        }
    }

    /// <summary>
    /// Lists are extended and GlobalKeyData is merged. Reading into a populated collection
    /// therefore adds slots after the existing ones rather than replacing them.
    /// </summary>
    private static global::Fentera.Data.ProfileCollectionData Read(global::Fentera.Data.ProfileCollectionData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ProfileCollectionData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    if (obj.Slots == null) obj.Slots = new global::System.Collections.Generic.List<global::Fentera.Data.SlotData>();
                    int field1 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.SlotData item1 = Read((global::Fentera.Data.SlotData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token1, source);
                        obj.Slots.Add(item1);
                    } while (source.TryReadFieldHeader(field1));
                    break;
                case 2:
                    global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // The nested KeyData Read adds to the dictionaries of the existing
                    // GlobalKeyData when there is one.
                    global::Fentera.Data.KeyData tmp2 = Read(obj.GlobalKeyData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token2, source);
                    if (tmp2 != null) obj.GlobalKeyData = tmp2;
                    break;
                case 3:
                    if (obj.ActivatedFreeAddons == null) obj.ActivatedFreeAddons = new global::System.Collections.Generic.List<string>();
                    int field3 = source.FieldNumber;
                    // Each addon string is appended as read, so a name stored twice appears twice.
                    do {obj.ActivatedFreeAddons.Add(source.ReadString());} while (source.TryReadFieldHeader(field3));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.ProfileData obj, global::ProtoBuf.ProtoWriter dest) {
        // The numeric fields 1, 3, 4 and 6 and the dates at fields 2 and 5 are written every time.
        // The remaining fields are optional or repeated.
        int value1 = obj.CreationDataVersion;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value1, dest);
        global::System.DateTime value2 = obj.CreationDateUTC;
        // BclHelpers wraps the ticks in their own length-prefixed record, and WithKind keeps the
        // DateTimeKind, so a UTC time reads back as UTC.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
        global::ProtoBuf.BclHelpers.WriteDateTimeWithKind(value2, dest);
        // CreationSVNBuild is an int stored as given, with the same varint cost as the version
        // fields around it.
        int value3 = obj.CreationSVNBuild;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value3, dest);
        int value4 = obj.LastSaveDataVersion;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value4, dest);
        global::System.DateTime value5 = obj.LastSaveDateUTC;
        // BclHelpers wraps the ticks in their own length-prefixed record, and WithKind keeps the
        // DateTimeKind, so a UTC time reads back as UTC.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
        global::ProtoBuf.BclHelpers.WriteDateTimeWithKind(value5, dest);
        int value6 = obj.LastSaveSVNBuild;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value6, dest);
        // The whole SaveData graph is nested here as one field-7 sub-item. Its length prefix
        // covers everything SaveData's Write produces, down to the deepest card.
        global::Fentera.Data.SaveData value7 = obj.SaveData;
        if (value7 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token7 = global::ProtoBuf.ProtoWriter.StartSubItem(value7, dest);
            Write(value7, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token7, dest);
        }
        // Each non-null ChallengeData is one field-8 entry, and null entries are not kept.
        global::System.Collections.Generic.List<global::Fentera.Data.ChallengeData> value8 = obj.ChallengeData;
        if (value8 != null) {
            foreach (global::Fentera.Data.ChallengeData item8 in value8) {
                if (item8 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token8 = global::ProtoBuf.ProtoWriter.StartSubItem(item8, dest);
                Write(item8, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token8, dest);
            }
        }
        global::Fentera.Data.ChallengeResultData value9 = obj.LastChallengeResult;
        if (value9 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token9 = global::ProtoBuf.ProtoWriter.StartSubItem(value9, dest);
            Write(value9, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token9, dest);
        }
        // TokenOwners, AddonTokenOwners and SeenCards are string lists at fields 10 to 12 with the
        // same rules: one entry per non-null string, in list order.
        global::System.Collections.Generic.List<string> value10 = obj.TokenOwners;
        if (value10 != null) {
            foreach (string item10 in value10) {
                // WriteString rejects null, and a null entry has nothing to keep.
                if (item10 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(item10, dest);
            }
        }
        global::System.Collections.Generic.List<string> value11 = obj.AddonTokenOwners;
        if (value11 != null) {
            foreach (string item11 in value11) {
                // WriteString rejects null, and a null entry has nothing to keep.
                if (item11 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(item11, dest);
            }
        }
        global::System.Collections.Generic.List<string> value12 = obj.SeenCards;
        if (value12 != null) {
            foreach (string item12 in value12) {
                // WriteString rejects null, and a null entry has nothing to keep.
                if (item12 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(item12, dest);
            }
        }
        // ShardTypeData maps each key to a string list, and each entry is written through the
        // KeyValuePair<string, List<string>> overload.
        global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>> value13 = obj.ShardTypeData;
        if (value13 != null) {
            // Each entry is its own length-prefixed pair, field 1 the key and field 2 the value.
            foreach (global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>> pair13 in value13) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token13 = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                Write(pair13, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token13, dest);
            }
        }
        // EncounterHistory maps string keys to ints through the KeyValuePair<string, int> overload
        // above, which writes the int value in every entry.
        global::System.Collections.Generic.Dictionary<string, int> value14 = obj.EncounterHistory;
        if (value14 != null) {
            // Each entry is its own length-prefixed pair, field 1 the key and field 2 the value.
            foreach (global::System.Collections.Generic.KeyValuePair<string, int> pair14 in value14) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token14 = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                Write(pair14, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token14, dest);
            }
        }
        // TopScores keep their list order in the stream, minus any null entries.
        global::System.Collections.Generic.List<global::Fentera.Data.ScoreData> value15 = obj.TopScores;
        if (value15 != null) {
            foreach (global::Fentera.Data.ScoreData item15 in value15) {
                if (item15 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token15 = global::ProtoBuf.ProtoWriter.StartSubItem(item15, dest);
                Write(item15, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token15, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.EquipmentData> value16 = obj.EquipmentData;
        if (value16 != null) {
            foreach (global::Fentera.Data.EquipmentData item16 in value16) {
                if (item16 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token16 = global::ProtoBuf.ProtoWriter.StartSubItem(item16, dest);
                Write(item16, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token16, dest);
            }
        }
        // DeckCardSetData, LoadoutCardSetData and CustomisationCardSetData all use the CardSetData
        // overload at fields 17 to 19, and only their numbers tell them apart.
        global::Fentera.Data.CardSetData value17 = obj.DeckCardSetData;
        if (value17 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token17 = global::ProtoBuf.ProtoWriter.StartSubItem(value17, dest);
            Write(value17, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token17, dest);
        }
        global::Fentera.Data.CardSetData value18 = obj.LoadoutCardSetData;
        if (value18 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(18, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token18 = global::ProtoBuf.ProtoWriter.StartSubItem(value18, dest);
            Write(value18, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token18, dest);
        }
        global::Fentera.Data.CardSetData value19 = obj.CustomisationCardSetData;
        if (value19 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(19, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token19 = global::ProtoBuf.ProtoWriter.StartSubItem(value19, dest);
            Write(value19, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token19, dest);
        }
        // Field 20 nests the CustomisationData record, whose twelve fields are always written. A
        // present customisation therefore costs at least 24 bytes inside its sub-item: twelve
        // one-byte headers and twelve one-byte values.
        global::Fentera.Data.CustomisationData value20 = obj.CustomisationData;
        if (value20 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(20, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token20 = global::ProtoBuf.ProtoWriter.StartSubItem(value20, dest);
            Write(value20, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token20, dest);
        }
        global::Fentera.Data.KeyData value21 = obj.KeyData;
        if (value21 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(21, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token21 = global::ProtoBuf.ProtoWriter.StartSubItem(value21, dest);
            Write(value21, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token21, dest);
        }
        // CaravanEnvironmentIndex and CaravanEnvironmentState close the record as fields 22 and
        // 23. Both are written even when 0.
        int value22 = obj.CaravanEnvironmentIndex;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(22, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value22, dest);
        int value23 = obj.CaravanEnvironmentState;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(23, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value23, dest);
    }

    /// <summary>
    /// Reads fields in any order into obj or a new ProfileData. Lists and dictionaries are
    /// extended, nested records are merged, and scalar fields are replaced when present.
    /// </summary>
    private static global::Fentera.Data.ProfileData Read(global::Fentera.Data.ProfileData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ProfileData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.CreationDataVersion = source.ReadInt32();
                    break;
                case 2:
                    // ReadDateTime reads back the record that WriteDateTimeWithKind wrote for
                    // field 2. The two calls work as a pair and must change together.
                    obj.CreationDateUTC = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                    break;
                case 3:
                    obj.CreationSVNBuild = source.ReadInt32();
                    break;
                case 4:
                    obj.LastSaveDataVersion = source.ReadInt32();
                    break;
                case 5:
                    obj.LastSaveDateUTC = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                    break;
                case 6:
                    obj.LastSaveSVNBuild = source.ReadInt32();
                    break;
                case 7:
                    global::ProtoBuf.SubItemToken token7 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // The nested SaveData merges into obj.SaveData when one exists, so its own
                    // lists are extended rather than replaced.
                    global::Fentera.Data.SaveData tmp7 = Read(obj.SaveData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token7, source);
                    if (tmp7 != null) obj.SaveData = tmp7;
                    break;
                case 8:
                    if (obj.ChallengeData == null) obj.ChallengeData = new global::System.Collections.Generic.List<global::Fentera.Data.ChallengeData>();
                    int field8 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token8 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.ChallengeData item8 = Read((global::Fentera.Data.ChallengeData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token8, source);
                        obj.ChallengeData.Add(item8);
                    } while (source.TryReadFieldHeader(field8));
                    break;
                case 9:
                    global::ProtoBuf.SubItemToken token9 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.ChallengeResultData tmp9 = Read(obj.LastChallengeResult, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token9, source);
                    if (tmp9 != null) obj.LastChallengeResult = tmp9;
                    break;
                case 10:
                    if (obj.TokenOwners == null) obj.TokenOwners = new global::System.Collections.Generic.List<string>();
                    int field10 = source.FieldNumber;
                    // Strings are appended one by one, so a value stored twice stays repeated.
                    do {obj.TokenOwners.Add(source.ReadString());} while (source.TryReadFieldHeader(field10));
                    break;
                case 11:
                    if (obj.AddonTokenOwners == null) obj.AddonTokenOwners = new global::System.Collections.Generic.List<string>();
                    int field11 = source.FieldNumber;
                    do {obj.AddonTokenOwners.Add(source.ReadString());} while (source.TryReadFieldHeader(field11));
                    break;
                case 12:
                    if (obj.SeenCards == null) obj.SeenCards = new global::System.Collections.Generic.List<string>();
                    int field12 = source.FieldNumber;
                    do {obj.SeenCards.Add(source.ReadString());} while (source.TryReadFieldHeader(field12));
                    break;
                case 13:
                    if (obj.ShardTypeData == null) obj.ShardTypeData = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>();
                    int field13 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token13 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Passing default starts each shard entry from a null key and a null list,
                        // so nothing carries over between entries.
                        global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>> pair13 = Read(default(global::System.Collections.Generic.KeyValuePair<string, global::System.Collections.Generic.List<string>>), source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token13, source);
                        // A dictionary cannot hold a null key, so a pair without one is dropped.
                        if (pair13.Key != null) obj.ShardTypeData[pair13.Key] = pair13.Value ?? new global::System.Collections.Generic.List<string>();
                    } while (source.TryReadFieldHeader(field13));
                    break;
                case 14:
                    if (obj.EncounterHistory == null) obj.EncounterHistory = new global::System.Collections.Generic.Dictionary<string, int>();
                    int field14 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token14 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Each EncounterHistory entry starts from default, so a key's count comes
                        // only from its own pair.
                        global::System.Collections.Generic.KeyValuePair<string, int> pair14 = Read(default(global::System.Collections.Generic.KeyValuePair<string, int>), source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token14, source);
                        // A dictionary cannot hold a null key, so a pair without one is dropped.
                        if (pair14.Key != null) obj.EncounterHistory[pair14.Key] = pair14.Value;
                    } while (source.TryReadFieldHeader(field14));
                    break;
                case 15:
                    if (obj.TopScores == null) obj.TopScores = new global::System.Collections.Generic.List<global::Fentera.Data.ScoreData>();
                    int field15 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token15 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.ScoreData item15 = Read((global::Fentera.Data.ScoreData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token15, source);
                        obj.TopScores.Add(item15);
                    } while (source.TryReadFieldHeader(field15));
                    break;
                case 16:
                    if (obj.EquipmentData == null) obj.EquipmentData = new global::System.Collections.Generic.List<global::Fentera.Data.EquipmentData>();
                    int field16 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token16 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.EquipmentData item16 = Read((global::Fentera.Data.EquipmentData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token16, source);
                        obj.EquipmentData.Add(item16);
                    } while (source.TryReadFieldHeader(field16));
                    break;
                case 17:
                    global::ProtoBuf.SubItemToken token17 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // Each card set merges into its own existing CardSetData, chosen by field
                    // number.
                    global::Fentera.Data.CardSetData tmp17 = Read(obj.DeckCardSetData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token17, source);
                    if (tmp17 != null) obj.DeckCardSetData = tmp17;
                    break;
                case 18:
                    global::ProtoBuf.SubItemToken token18 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.CardSetData tmp18 = Read(obj.LoadoutCardSetData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token18, source);
                    if (tmp18 != null) obj.LoadoutCardSetData = tmp18;
                    break;
                case 19:
                    global::ProtoBuf.SubItemToken token19 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.CardSetData tmp19 = Read(obj.CustomisationCardSetData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token19, source);
                    if (tmp19 != null) obj.CustomisationCardSetData = tmp19;
                    break;
                case 20:
                    global::ProtoBuf.SubItemToken token20 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.CustomisationData tmp20 = Read(obj.CustomisationData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token20, source);
                    if (tmp20 != null) obj.CustomisationData = tmp20;
                    break;
                case 21:
                    global::ProtoBuf.SubItemToken token21 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // KeyData merges, so keys in obj.KeyData that the data lacks are kept.
                    global::Fentera.Data.KeyData tmp21 = Read(obj.KeyData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token21, source);
                    if (tmp21 != null) obj.KeyData = tmp21;
                    break;
                case 22:
                    obj.CaravanEnvironmentIndex = source.ReadInt32();
                    break;
                case 23:
                    obj.CaravanEnvironmentState = source.ReadInt32();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.SaveData obj, global::ProtoBuf.ProtoWriter dest) {
        // ChallengeCardData is a single optional card at field 1, written through the CardData
        // overload.
        global::Fentera.Data.CardData value1 = obj.ChallengeCardData;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoWriter.StartSubItem(value1, dest);
            Write(value1, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token1, dest);
        }
        global::Fentera.Data.ChallengeSaveData value2 = obj.ChallengeSaveData;
        if (value2 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(value2, dest);
            Write(value2, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token2, dest);
        }
        global::Fentera.Data.PlayerData value3 = obj.PlayerData;
        if (value3 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoWriter.StartSubItem(value3, dest);
            Write(value3, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token3, dest);
        }
        // CompanionCardData is declared as the derived type but is stored in the same sub-item
        // shape as any other single card.
        global::Fentera.Data.CompanionCardData value4 = obj.CompanionCardData;
        if (value4 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token4 = global::ProtoBuf.ProtoWriter.StartSubItem(value4, dest);
            // Written through the CardData overload, which also writes the fields of the
            // derived type.
            Write((global::Fentera.Data.CardData)value4, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token4, dest);
        }
        // InventoryCardData, ReserveCardData, ModifierCardData, UtilityCardData and TrialsCardData
        // are card lists at fields 5 to 9 with one layout. Only the field number decides which
        // list a card returns to.
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> value5 = obj.InventoryCardData;
        if (value5 != null) {
            foreach (global::Fentera.Data.CardData item5 in value5) {
                if (item5 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token5 = global::ProtoBuf.ProtoWriter.StartSubItem(item5, dest);
                Write(item5, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token5, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> value6 = obj.ReserveCardData;
        if (value6 != null) {
            foreach (global::Fentera.Data.CardData item6 in value6) {
                if (item6 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token6 = global::ProtoBuf.ProtoWriter.StartSubItem(item6, dest);
                Write(item6, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token6, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> value7 = obj.ModifierCardData;
        if (value7 != null) {
            foreach (global::Fentera.Data.CardData item7 in value7) {
                if (item7 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token7 = global::ProtoBuf.ProtoWriter.StartSubItem(item7, dest);
                Write(item7, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token7, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> value8 = obj.UtilityCardData;
        if (value8 != null) {
            foreach (global::Fentera.Data.CardData item8 in value8) {
                if (item8 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token8 = global::ProtoBuf.ProtoWriter.StartSubItem(item8, dest);
                Write(item8, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token8, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> value9 = obj.TrialsCardData;
        if (value9 != null) {
            foreach (global::Fentera.Data.CardData item9 in value9) {
                if (item9 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token9 = global::ProtoBuf.ProtoWriter.StartSubItem(item9, dest);
                Write(item9, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token9, dest);
            }
        }
        // DeckData and MapData are single optional records at fields 10 and 11, each written
        // through its own overload.
        global::Fentera.Data.DeckData value10 = obj.DeckData;
        if (value10 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token10 = global::ProtoBuf.ProtoWriter.StartSubItem(value10, dest);
            Write(value10, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token10, dest);
        }
        global::Fentera.Data.MapData value11 = obj.MapData;
        if (value11 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token11 = global::ProtoBuf.ProtoWriter.StartSubItem(value11, dest);
            Write(value11, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token11, dest);
        }
        // ChallengeBlackboardData and EncounterBlackboardData are both string-to-BlackboardData
        // dictionaries, at fields 12 and 13, and are written through the KeyValuePair<string,
        // BlackboardData> overload.
        global::System.Collections.Generic.Dictionary<string, global::Fentera.Data.BlackboardData> value12 = obj.ChallengeBlackboardData;
        if (value12 != null) {
            // Each entry is its own length-prefixed pair, field 1 the key and field 2 the value.
            foreach (global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData> pair12 in value12) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token12 = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                Write(pair12, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token12, dest);
            }
        }
        global::System.Collections.Generic.Dictionary<string, global::Fentera.Data.BlackboardData> value13 = obj.EncounterBlackboardData;
        if (value13 != null) {
            // Each entry is its own length-prefixed pair, field 1 the key and field 2 the value.
            foreach (global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData> pair13 in value13) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token13 = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                Write(pair13, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token13, dest);
            }
        }
        // ChallengeStatsData, LastCombatStatsData and AnalyticsData are single optional records at
        // fields 14 to 16. The header for field 16 takes two bytes, 130 and 1.
        global::Fentera.Data.ChallengeStatsData value14 = obj.ChallengeStatsData;
        if (value14 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token14 = global::ProtoBuf.ProtoWriter.StartSubItem(value14, dest);
            Write(value14, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token14, dest);
        }
        global::Fentera.Data.CombatStatsData value15 = obj.LastCombatStatsData;
        if (value15 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token15 = global::ProtoBuf.ProtoWriter.StartSubItem(value15, dest);
            Write(value15, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token15, dest);
        }
        global::Fentera.Data.AnalyticsData value16 = obj.AnalyticsData;
        if (value16 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token16 = global::ProtoBuf.ProtoWriter.StartSubItem(value16, dest);
            Write(value16, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token16, dest);
        }
        // ChallengeEquipmentData is a list of EquipmentData at field 17, with each non-null entry
        // as a nested record.
        global::System.Collections.Generic.List<global::Fentera.Data.EquipmentData> value17 = obj.ChallengeEquipmentData;
        if (value17 != null) {
            foreach (global::Fentera.Data.EquipmentData item17 in value17) {
                if (item17 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token17 = global::ProtoBuf.ProtoWriter.StartSubItem(item17, dest);
                Write(item17, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token17, dest);
            }
        }
    }

    /// <summary>
    /// Merges into obj or a new SaveData. The five card lists, the two dictionaries and the
    /// equipment list are extended, and the single records merge into what obj holds.
    /// </summary>
    private static global::Fentera.Data.SaveData Read(global::Fentera.Data.SaveData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.SaveData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    global::ProtoBuf.SubItemToken token1 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // The card merges into obj.ChallengeCardData through the CardData overload,
                    // matching how Write stored it.
                    global::Fentera.Data.CardData tmp1 = Read(obj.ChallengeCardData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token1, source);
                    if (tmp1 != null) obj.ChallengeCardData = tmp1;
                    break;
                case 2:
                    global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.ChallengeSaveData tmp2 = Read(obj.ChallengeSaveData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token2, source);
                    if (tmp2 != null) obj.ChallengeSaveData = tmp2;
                    break;
                case 3:
                    global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.PlayerData tmp3 = Read(obj.PlayerData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token3, source);
                    if (tmp3 != null) obj.PlayerData = tmp3;
                    break;
                case 4:
                    global::ProtoBuf.SubItemToken token4 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // Read through the CardData overload, which builds the derived type the stream
                    // names; anything else is not a CompanionCardData and leaves the field as it is.
                    global::Fentera.Data.CompanionCardData tmp4 = Read((global::Fentera.Data.CardData)obj.CompanionCardData, source) as global::Fentera.Data.CompanionCardData;
                    // When the sub-item holds some other CardData type, the cast gives null and
                    // the stored companion stays. The sub-item's bytes have still been consumed,
                    // so reading continues at the next field.
                    global::ProtoBuf.ProtoReader.EndSubItem(token4, source);
                    if (tmp4 != null) obj.CompanionCardData = tmp4;
                    break;
                case 5:
                    // Each inventory card is read new through the CardData overload and appended.
                    // The four lists after it repeat this pattern under their own field numbers.
                    if (obj.InventoryCardData == null) obj.InventoryCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                    int field5 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token5 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData item5 = Read((global::Fentera.Data.CardData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token5, source);
                        obj.InventoryCardData.Add(item5);
                    } while (source.TryReadFieldHeader(field5));
                    break;
                case 6:
                    if (obj.ReserveCardData == null) obj.ReserveCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                    int field6 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token6 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData item6 = Read((global::Fentera.Data.CardData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token6, source);
                        obj.ReserveCardData.Add(item6);
                    } while (source.TryReadFieldHeader(field6));
                    break;
                case 7:
                    if (obj.ModifierCardData == null) obj.ModifierCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                    int field7 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token7 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData item7 = Read((global::Fentera.Data.CardData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token7, source);
                        obj.ModifierCardData.Add(item7);
                    } while (source.TryReadFieldHeader(field7));
                    break;
                case 8:
                    if (obj.UtilityCardData == null) obj.UtilityCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                    int field8 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token8 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData item8 = Read((global::Fentera.Data.CardData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token8, source);
                        obj.UtilityCardData.Add(item8);
                    } while (source.TryReadFieldHeader(field8));
                    break;
                case 9:
                    if (obj.TrialsCardData == null) obj.TrialsCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                    int field9 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token9 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData item9 = Read((global::Fentera.Data.CardData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token9, source);
                        obj.TrialsCardData.Add(item9);
                    } while (source.TryReadFieldHeader(field9));
                    break;
                case 10:
                    global::ProtoBuf.SubItemToken token10 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.DeckData tmp10 = Read(obj.DeckData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token10, source);
                    if (tmp10 != null) obj.DeckData = tmp10;
                    break;
                case 11:
                    global::ProtoBuf.SubItemToken token11 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.MapData tmp11 = Read(obj.MapData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token11, source);
                    if (tmp11 != null) obj.MapData = tmp11;
                    break;
                case 12:
                    if (obj.ChallengeBlackboardData == null) obj.ChallengeBlackboardData = new global::System.Collections.Generic.Dictionary<string, global::Fentera.Data.BlackboardData>();
                    int field12 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token12 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // A pair whose value is null is stored as null, since no fallback object
                        // is made for BlackboardData.
                        global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData> pair12 = Read(default(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData>), source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token12, source);
                        // A dictionary cannot hold a null key, so a pair without one is dropped.
                        if (pair12.Key != null) obj.ChallengeBlackboardData[pair12.Key] = pair12.Value;
                    } while (source.TryReadFieldHeader(field12));
                    break;
                case 13:
                    if (obj.EncounterBlackboardData == null) obj.EncounterBlackboardData = new global::System.Collections.Generic.Dictionary<string, global::Fentera.Data.BlackboardData>();
                    int field13 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token13 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData> pair13 = Read(default(global::System.Collections.Generic.KeyValuePair<string, global::Fentera.Data.BlackboardData>), source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token13, source);
                        // A dictionary cannot hold a null key, so a pair without one is dropped.
                        if (pair13.Key != null) obj.EncounterBlackboardData[pair13.Key] = pair13.Value;
                    } while (source.TryReadFieldHeader(field13));
                    break;
                case 14:
                    global::ProtoBuf.SubItemToken token14 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.ChallengeStatsData tmp14 = Read(obj.ChallengeStatsData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token14, source);
                    if (tmp14 != null) obj.ChallengeStatsData = tmp14;
                    break;
                case 15:
                    global::ProtoBuf.SubItemToken token15 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.CombatStatsData tmp15 = Read(obj.LastCombatStatsData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token15, source);
                    if (tmp15 != null) obj.LastCombatStatsData = tmp15;
                    break;
                case 16:
                    global::ProtoBuf.SubItemToken token16 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // AnalyticsData merges, so ids already in obj.AnalyticsData stay ahead of the
                    // ones read.
                    global::Fentera.Data.AnalyticsData tmp16 = Read(obj.AnalyticsData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token16, source);
                    if (tmp16 != null) obj.AnalyticsData = tmp16;
                    break;
                case 17:
                    if (obj.ChallengeEquipmentData == null) obj.ChallengeEquipmentData = new global::System.Collections.Generic.List<global::Fentera.Data.EquipmentData>();
                    int field17 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token17 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Each equipment entry is a new object appended after any already in
                        // obj.ChallengeEquipmentData.
                        global::Fentera.Data.EquipmentData item17 = Read((global::Fentera.Data.EquipmentData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token17, source);
                        obj.ChallengeEquipmentData.Add(item17);
                    } while (source.TryReadFieldHeader(field17));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.ScoreData obj, global::ProtoBuf.ProtoWriter dest) {
        // ChallengeCard and CompanionCard are plain optional strings here, not nested card
        // records.
        string value1 = obj.ChallengeCard;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
        string value2 = obj.CompanionCard;
        if (value2 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value2, dest);
        }
        // Scores is keyed by int, so its entries use the KeyValuePair<int, List<ScoreItemData>>
        // overload. An int key cannot be missing in the way a null string key can.
        global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>> value3 = obj.Scores;
        if (value3 != null) {
            // Each entry is its own length-prefixed pair, field 1 the key and field 2 the value.
            foreach (global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>> pair3 in value3) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
                Write(pair3, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token3, dest);
            }
        }
    }

    /// <summary>
    /// Merges into obj or a new ScoreData. The two strings are replaced when present, and Scores is
    /// extended.
    /// </summary>
    private static global::Fentera.Data.ScoreData Read(global::Fentera.Data.ScoreData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ScoreData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.ChallengeCard = tmp1;
                    break;
                case 2:
                    string tmp2 = source.ReadString();
                    if (tmp2 != null) obj.CompanionCard = tmp2;
                    break;
                case 3:
                    if (obj.Scores == null) obj.Scores = new global::System.Collections.Generic.Dictionary<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>>();
                    int field3 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token3 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Every pair is stored, because an int key cannot be null. Since entries
                        // go through the indexer, the later of two entries with the same key wins.
                        global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>> pair3 = Read(default(global::System.Collections.Generic.KeyValuePair<int, global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>>), source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token3, source);
                        // A key with no items gets a new empty list, so reading never stores a
                        // null list in Scores.
                        obj.Scores[pair3.Key] = pair3.Value ?? new global::System.Collections.Generic.List<global::Fentera.Data.ScoreItemData>();
                    } while (source.TryReadFieldHeader(field3));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.ScoreItemData obj, global::ProtoBuf.ProtoWriter dest) {
        // CardId is optional and Score is always written, so the record holds at least the two
        // bytes of field 2.
        string value1 = obj.CardId;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
        int value2 = obj.Score;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value2, dest);
    }

    private static global::Fentera.Data.ScoreItemData Read(global::Fentera.Data.ScoreItemData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.ScoreItemData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.CardId = tmp1;
                    break;
                case 2:
                    obj.Score = source.ReadInt32();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.SlotData obj, global::ProtoBuf.ProtoWriter dest) {
        // SlotIndex, LastSavedTime and UsesMods are present in every SlotData. SlotName,
        // ProfileData, CurrentChallengeId and Mods are present only when non-null.
        int value1 = obj.SlotIndex;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value1, dest);
        string value2 = obj.SlotName;
        if (value2 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value2, dest);
        }
        global::System.DateTime value3 = obj.LastSavedTime;
        // BclHelpers wraps the ticks in their own length-prefixed record, and WithKind keeps the
        // DateTimeKind, so a UTC time reads back as UTC.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
        global::ProtoBuf.BclHelpers.WriteDateTimeWithKind(value3, dest);
        // ProfileData here is a byte array, not a ProfileData object. This record only
        // length-prefixes and copies the bytes and never looks inside them.
        byte[] value4 = obj.ProfileData;
        if (value4 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteBytes(value4, dest);
        }
        string value5 = obj.CurrentChallengeId;
        if (value5 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value5, dest);
        }
        // Null mods are skipped, so the read-back Mods list holds only the mods that were present.
        global::System.Collections.Generic.List<global::Fentera.Data.ModData> value6 = obj.Mods;
        if (value6 != null) {
            foreach (global::Fentera.Data.ModData item6 in value6) {
                if (item6 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken token6 = global::ProtoBuf.ProtoWriter.StartSubItem(item6, dest);
                Write(item6, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(token6, dest);
            }
        }
        // UsesMods is a bool separate from the Mods list, so the flag and the list read back
        // independently of each other.
        bool value7 = obj.UsesMods;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(value7, dest);
    }

    /// <summary>
    /// Merges into obj or a new SlotData. Mods is extended, and every other field is replaced when
    /// present.
    /// </summary>
    private static global::Fentera.Data.SlotData Read(global::Fentera.Data.SlotData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.SlotData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.SlotIndex = source.ReadInt32();
                    break;
                case 2:
                    string tmp2 = source.ReadString();
                    if (tmp2 != null) obj.SlotName = tmp2;
                    break;
                case 3:
                    // ReadDateTime pairs with the WriteDateTimeWithKind call that Write uses for
                    // field 3.
                    obj.LastSavedTime = global::ProtoBuf.BclHelpers.ReadDateTime(source);
                    break;
                case 4:
                    // The stored bytes replace any already held rather than being appended to them.
                    obj.ProfileData = global::ProtoBuf.ProtoReader.AppendBytes(null, source);
                    break;
                case 5:
                    string tmp5 = source.ReadString();
                    if (tmp5 != null) obj.CurrentChallengeId = tmp5;
                    break;
                case 6:
                    if (obj.Mods == null) obj.Mods = new global::System.Collections.Generic.List<global::Fentera.Data.ModData>();
                    int field6 = source.FieldNumber;
                    do {
                        global::ProtoBuf.SubItemToken token6 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Each mod is a new ModData, appended after any mods obj already had.
                        global::Fentera.Data.ModData item6 = Read((global::Fentera.Data.ModData)null, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(token6, source);
                        obj.Mods.Add(item6);
                    } while (source.TryReadFieldHeader(field6));
                    break;
                case 7:
                    obj.UsesMods = source.ReadBoolean();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.SpiceData obj, global::ProtoBuf.ProtoWriter dest) {
        // Id and InstanceId are optional strings. The four rotation components and OverrideRarity
        // are written every time.
        string value1 = obj.Id;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
        string value2 = obj.InstanceId;
        if (value2 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value2, dest);
        }
        // LocalRotX to LocalRotW are four Fixed32 fields at five bytes each with their headers, 20
        // bytes for the set whatever the values.
        float value3 = obj.LocalRotX;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value3, dest);
        float value4 = obj.LocalRotY;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value4, dest);
        float value5 = obj.LocalRotZ;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value5, dest);
        float value6 = obj.LocalRotW;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(value6, dest);
        // OverrideRarity is a varint, and its header for field 7 is (7 << 3) | 0 = 56.
        int value7 = obj.OverrideRarity;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value7, dest);
    }

    /// <summary>
    /// Each rotation component is replaced only when its field is present. A record missing one
    /// keeps obj's value for that component.
    /// </summary>
    private static global::Fentera.Data.SpiceData Read(global::Fentera.Data.SpiceData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.SpiceData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.Id = tmp1;
                    break;
                case 2:
                    string tmp2 = source.ReadString();
                    if (tmp2 != null) obj.InstanceId = tmp2;
                    break;
                case 3:
                    obj.LocalRotX = source.ReadSingle();
                    break;
                case 4:
                    obj.LocalRotY = source.ReadSingle();
                    break;
                case 5:
                    obj.LocalRotZ = source.ReadSingle();
                    break;
                case 6:
                    obj.LocalRotW = source.ReadSingle();
                    break;
                case 7:
                    obj.OverrideRarity = source.ReadInt32();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.TokenInstanceData obj, global::ProtoBuf.ProtoWriter dest) {
        // BowlIndex is the only field, so the record is header 8 plus the varint: two bytes for
        // values 0 to 127.
        int value1 = obj.BowlIndex;
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(value1, dest);
    }

    private static global::Fentera.Data.TokenInstanceData Read(global::Fentera.Data.TokenInstanceData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.TokenInstanceData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.BowlIndex = source.ReadInt32();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.TokenOwnerData obj, global::ProtoBuf.ProtoWriter dest) {
        // Id is optional, and TokenInstanceData is one nested record at field 2, left out when
        // null.
        string value1 = obj.Id;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
        global::Fentera.Data.TokenInstanceData value2 = obj.TokenInstanceData;
        if (value2 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(value2, dest);
            Write(value2, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token2, dest);
        }
    }

    /// <summary>
    /// Merges into obj or a new TokenOwnerData. PlayerData reads each owner with null, so there
    /// every owner is new.
    /// </summary>
    private static global::Fentera.Data.TokenOwnerData Read(global::Fentera.Data.TokenOwnerData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.TokenOwnerData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.Id = tmp1;
                    break;
                case 2:
                    global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // The instance merges into obj.TokenInstanceData when there is one.
                    global::Fentera.Data.TokenInstanceData tmp2 = Read(obj.TokenInstanceData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token2, source);
                    if (tmp2 != null) obj.TokenInstanceData = tmp2;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.TrialOutcomeData obj, global::ProtoBuf.ProtoWriter dest) {
        // Id is optional, and BlackboardData nests as field 2 through its own overload, whose only
        // content is Json.
        string value1 = obj.Id;
        if (value1 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(value1, dest);
        }
        global::Fentera.Data.BlackboardData value2 = obj.BlackboardData;
        if (value2 != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoWriter.StartSubItem(value2, dest);
            Write(value2, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(token2, dest);
        }
    }

    /// <summary>
    /// Merges into obj or a new TrialOutcomeData. The two fields are replaced or merged only when
    /// present.
    /// </summary>
    private static global::Fentera.Data.TrialOutcomeData Read(global::Fentera.Data.TrialOutcomeData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.TrialOutcomeData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmp1 = source.ReadString();
                    if (tmp1 != null) obj.Id = tmp1;
                    break;
                case 2:
                    global::ProtoBuf.SubItemToken token2 = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // The blackboard merges into obj.BlackboardData, so its Json is kept when the
                    // nested record carries none.
                    global::Fentera.Data.BlackboardData tmp2 = Read(obj.BlackboardData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(token2, source);
                    if (tmp2 != null) obj.BlackboardData = tmp2;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// No fields are stored for VoiceClipData, so it serializes as an empty record.
    /// </summary>
    private static void Write(global::Fentera.Data.VoiceClipData obj, global::ProtoBuf.ProtoWriter dest) {
    }

    /// <summary>
    /// Every field is skipped, so obj, or a new VoiceClipData, comes back as it was.
    /// </summary>
    private static global::Fentera.Data.VoiceClipData Read(global::Fentera.Data.VoiceClipData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.VoiceClipData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }
}
