/*
 * Serializes the save-data types with protobuf-net, as one pair of Write and Read overloads for
 * each type, chosen by overload on the argument's static type. Write emits a field header and then
 * the value, opening a length-prefixed sub-record with StartSubItem for each nested object. Read
 * loops over field headers until its record ends, switches on the number and skips any number it
 * does not know. A type with subtypes writes its subtype's own fields first, as a nested record
 * numbered 100 and up, and its Read builds the object only once it knows which type the record
 * holds. Reads merge into the object passed in, appending to lists and recursing into existing
 * nested objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed partial class DorvaLor {
    /// <summary>
    /// Every card type goes through this slot (GetKeyImpl maps the four card subtypes here). A
    /// subtype's own fields go first, as a nested record under field 100 (trial and adventure),
    /// 101 (encounter) or 102 (companion), and the CardData fields follow, so Read can make the
    /// right type before it sets any field. A value type is always written, even when it is 0,
    /// because OverrideRarity starts at -1 and 0 must not read back as the default.
    /// </summary>
    private static void Write(global::Fentera.Data.CardData obj, global::ProtoBuf.ProtoWriter dest) {
        // Each cast is null unless obj is that type or derives from it, so an AdventureCardData
        // passes the trial cast and gets its extra layer from the TrialCardData Write.
        global::Fentera.Data.TrialCardData trialCardData = obj as global::Fentera.Data.TrialCardData;
        global::Fentera.Data.EncounterCardData encounterCardData = obj as global::Fentera.Data.EncounterCardData;
        global::Fentera.Data.CompanionCardData companionCardData = obj as global::Fentera.Data.CompanionCardData;
        // The else chain writes at most one subtype record; a card of none of these types writes
        // none, and its record starts directly with base fields.
        if (trialCardData != null) {
            // Field 100 with wire type String gives the tag (100 << 3) | 2 = 802, which takes two
            // varint bytes; fields 1 to 15 fit in a one-byte tag.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            // The nested record is the same object as the one being written, so no
            // instance is passed: on a deep stack the writer's recursion check would
            // otherwise find it twice.
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
            // trialCardData is typed TrialCardData, so overload resolution picks the TrialCardData
            // Write, which writes only that type's own fields; the CardData fields follow further
            // down in this method.
            Write(trialCardData, dest);
            // EndSubItem closes the record opened two calls up and fills in its length, so the
            // base fields below sit outside it.
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        else if (encounterCardData != null) {
            // Field 101 pairs with case 101 in Read, which builds an EncounterCardData from it.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(101, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
            Write(encounterCardData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        else if (companionCardData != null) {
            // Field 102 pairs with case 102 in Read. If the number changed here but not in the
            // reader, the reader would skip the record as unknown and the card would come back as
            // a plain CardData.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(102, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
            Write(companionCardData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        // A null Id writes nothing, so Read leaves the Id that the object it builds or merges into
        // already holds.
        string id = obj.Id;
        if (id != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(id, dest);
        }
        // InstanceId follows the same rule as Id; the two are independent, so either can be
        // absent.
        string instanceId = obj.InstanceId;
        if (instanceId != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(instanceId, dest);
        }
        // From here on, value fields are written every time, even at their defaults, so each reads
        // back exactly and a merge overwrites the target's value.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.InstantiatedOnDemand, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
        // As a varint, a ScoreValue of 300 takes two bytes after the tag, 0xAC 0x02, while 0 to
        // 127 take one.
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.ScoreValue, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
        // A negative Int32 such as an OverrideRarity of -1 is sign-extended to a ten-byte varint,
        // and ReadInt32 folds it back to -1.
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.OverrideRarity, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.ResetOverrideOnDiscard, dest);
        // Like Id, MarkId is left out when null.
        string markId = obj.MarkId;
        if (markId != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(markId, dest);
        }
        // The sort method goes through the CardSortMethodData overload, so an evenly-distribute
        // method keeps its type through field 100 inside this record.
        global::Fentera.Data.CardSortMethodData sortMethodData = obj.SortMethodData;
        if (sortMethodData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, dest);
            // Here the nested object is passed to StartSubItem, unlike the subtype records above,
            // because it is a different object from obj.
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(sortMethodData, dest);
            Write(sortMethodData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        global::Fentera.Data.BlackboardData blackboardData = obj.BlackboardData;
        // BlackboardData and KeyData are written only when set; when they are absent, a merge
        // keeps the target's own objects.
        if (blackboardData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(blackboardData, dest);
            Write(blackboardData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        // Fields 10 to 14 are flags, each costing a one-byte tag and a one-byte 0 or 1.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.MapAppendage, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.Pinned, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.Hidden, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.Default, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.Locked, dest);
        global::Fentera.Data.KeyData keyData = obj.KeyData;
        if (keyData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(keyData, dest);
            Write(keyData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        // Difficulty is field 16, the first number that needs a two-byte tag: (16 << 3) | 0 = 128,
        // which is 0x80 0x01 as a varint.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.Difficulty, dest);
    }

    /// <summary>
    /// Makes the card data type that the stream names, or merges into obj when obj is given. A
    /// plain CardData given in obj is replaced by a copy of the named subtype.
    /// </summary>
    private static global::Fentera.Data.CardData Read(global::Fentera.Data.CardData obj, global::ProtoBuf.ProtoReader source) {
        // Callers must keep the returned object: when the record names a subtype, it is a
        // different object from the obj passed in.
        int fieldNumber;
        // ReadFieldHeader returns 0 when the current record ends, and inside a StartSubItem it
        // stops at that sub-record's length, so the loop never reads past the card.
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            // The object is made only when a field of this type itself arrives, since a
            // subtype record, which Write puts first, decides which type to make.
            if (obj == null && fieldNumber < 100) obj = new global::Fentera.Data.CardData();
            // The numbers here are CardData's own; the numbers inside a subtype record belong to
            // that subtype and are read by its overload.
            switch (fieldNumber) {
                // Trace with obj null: the subtype record arrives first, Read(TrialCardData)
                // builds the object, and the base fields that follow are set on it. For an
                // adventure card the trial Read meets its own field 100, builds an
                // AdventureCardData and sets TrialData on it, so obj ends up as the adventure
                // card.
                case 100:
                    global::Fentera.Data.TrialCardData tmpTrialCardData = obj as global::Fentera.Data.TrialCardData;
                    // Fields of this type already read into a plain object carry over to the
                    // subtype object that replaces it.
                    if (tmpTrialCardData == null && obj != null) tmpTrialCardData = new global::Fentera.Data.TrialCardData(obj);
                    // StartSubItem limits the reader to the record's length, so the nested Read
                    // stops at the record's end instead of running into the base fields.
                    global::ProtoBuf.SubItemToken subItemTokenTrialCardData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // obj becomes what the subtype Read returns: the object passed in, or a new
                    // one when none was.
                    obj = Read(tmpTrialCardData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenTrialCardData, source);
                    break;
                // An EncounterCardData already in obj is merged into directly; only a different
                // type is copied first.
                case 101:
                    global::Fentera.Data.EncounterCardData tmpEncounterCardData = obj as global::Fentera.Data.EncounterCardData;
                    // Fields of this type already read into a plain object carry over to the
                    // subtype object that replaces it.
                    if (tmpEncounterCardData == null && obj != null) tmpEncounterCardData = new global::Fentera.Data.EncounterCardData(obj);
                    global::ProtoBuf.SubItemToken subItemTokenEncounterCardData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    obj = Read(tmpEncounterCardData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenEncounterCardData, source);
                    break;
                // A CompanionCardData already in obj is reused; any other card type is first
                // copied into a new CompanionCardData.
                case 102:
                    global::Fentera.Data.CompanionCardData tmpCompanionCardData = obj as global::Fentera.Data.CompanionCardData;
                    // Fields of this type already read into a plain object carry over to the
                    // subtype object that replaces it.
                    if (tmpCompanionCardData == null && obj != null) tmpCompanionCardData = new global::Fentera.Data.CompanionCardData(obj);
                    global::ProtoBuf.SubItemToken subItemTokenCompanionCardData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    obj = Read(tmpCompanionCardData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenCompanionCardData, source);
                    break;
                case 1:
                    // A null result leaves Id as it was; otherwise the stream's value replaces it.
                    string tmpId = source.ReadString();
                    if (tmpId != null) obj.Id = tmpId;
                    break;
                case 2:
                    string tmpInstanceId = source.ReadString();
                    if (tmpInstanceId != null) obj.InstanceId = tmpInstanceId;
                    break;
                case 3:
                    // Flags, counters and the rarity override are assigned straight from the
                    // stream; if a number appears twice, the later value wins.
                    obj.InstantiatedOnDemand = source.ReadBoolean();
                    break;
                case 4:
                    obj.ScoreValue = source.ReadInt32();
                    break;
                case 5:
                    // When field 5 is absent, OverrideRarity keeps the value of the object read
                    // into, which for a new CardData is its starting value.
                    obj.OverrideRarity = source.ReadInt32();
                    break;
                case 6:
                    obj.ResetOverrideOnDiscard = source.ReadBoolean();
                    break;
                case 7:
                    string tmpMarkId = source.ReadString();
                    if (tmpMarkId != null) obj.MarkId = tmpMarkId;
                    break;
                case 8:
                    // The existing sort method, if any, is passed in so the nested record merges
                    // into it; the nested Read builds one when it gets null.
                    global::Fentera.Data.CardSortMethodData tmpSortMethodData = obj.SortMethodData;
                    global::ProtoBuf.SubItemToken subItemTokenSortMethodData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.CardSortMethodData tmpSortMethodData2 = Read(tmpSortMethodData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenSortMethodData, source);
                    // The returned object is stored rather than relying on the one passed in,
                    // because a polymorphic Read may hand back a different object.
                    if (tmpSortMethodData2 != null) obj.SortMethodData = tmpSortMethodData2;
                    break;
                case 9:
                    // BlackboardData is merged the same way, into the target's current object when
                    // it has one.
                    global::Fentera.Data.BlackboardData tmpBlackboardData = obj.BlackboardData;
                    global::ProtoBuf.SubItemToken subItemTokenBlackboardData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.BlackboardData tmpBlackboardData2 = Read(tmpBlackboardData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenBlackboardData, source);
                    if (tmpBlackboardData2 != null) obj.BlackboardData = tmpBlackboardData2;
                    break;
                case 10:
                    obj.MapAppendage = source.ReadBoolean();
                    break;
                case 11:
                    obj.Pinned = source.ReadBoolean();
                    break;
                case 12:
                    obj.Hidden = source.ReadBoolean();
                    break;
                case 13:
                    obj.Default = source.ReadBoolean();
                    break;
                case 14:
                    obj.Locked = source.ReadBoolean();
                    break;
                case 15:
                    // KeyData follows the same merge rule as the blackboard.
                    global::Fentera.Data.KeyData tmpKeyData = obj.KeyData;
                    global::ProtoBuf.SubItemToken subItemTokenKeyData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.KeyData tmpKeyData2 = Read(tmpKeyData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenKeyData, source);
                    if (tmpKeyData2 != null) obj.KeyData = tmpKeyData2;
                    break;
                case 16:
                    // Field 16 arrives here as the plain number, its two-byte tag already decoded.
                    obj.Difficulty = source.ReadInt32();
                    break;
                default:
                    // An unknown number, from a writer that knows more fields than this reader, is
                    // skipped by its wire type, so the rest of the record still loads.
                    source.SkipField();
                    break;
            }
        }
        // An empty record, or one holding only unknown numbers of 100 and up, reaches here with
        // obj still null and comes back as a plain CardData.
        if (obj == null) obj = new global::Fentera.Data.CardData();
        return obj;
    }

    /// <summary>
    /// Writes only what TrialCardData adds to CardData; the CardData overload writes the rest and
    /// calls this one. An adventure card is a trial card, so its own fields nest once more under
    /// field 100.
    /// </summary>
    private static void Write(global::Fentera.Data.TrialCardData obj, global::ProtoBuf.ProtoWriter dest) {
        // An adventure card adds a third layer: the CardData record, the trial record under 100,
        // and the adventure record under 100 again.
        global::Fentera.Data.AdventureCardData adventureCardData = obj as global::Fentera.Data.AdventureCardData;
        if (adventureCardData != null) {
            // Inside the trial record, field 100 names the adventure layer; this numbering is
            // separate from CardData's field 100 one level up.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            // The nested record is the same object as the one being written, so no
            // instance is passed: on a deep stack the writer's recursion check would
            // otherwise find it twice.
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
            Write(adventureCardData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        global::Fentera.Data.TrialData trialData = obj.TrialData;
        if (trialData != null) {
            // Field 1 here is TrialCardData's own TrialData, not CardData's Id, because numbers
            // restart in each nested record.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(trialData, dest);
            Write(trialData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
    }

    /// <summary>
    /// Reads what TrialCardData adds to CardData, making an AdventureCardData when the stream
    /// holds one.
    /// </summary>
    private static global::Fentera.Data.TrialCardData Read(global::Fentera.Data.TrialCardData obj, global::ProtoBuf.ProtoReader source) {
        // Called from the CardData Read, with null or with a TrialCardData to merge into, and the
        // same build-late rule applies one level down.
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            // The object is made only when a field of this type itself arrives, since a
            // subtype record, which Write puts first, decides which type to make.
            if (obj == null && fieldNumber < 100) obj = new global::Fentera.Data.TrialCardData();
            switch (fieldNumber) {
                // Reached with obj null when the adventure record comes first; when merging into a
                // plain TrialCardData, that object is copied into a new AdventureCardData.
                case 100:
                    global::Fentera.Data.AdventureCardData tmpAdventureCardData = obj as global::Fentera.Data.AdventureCardData;
                    // Fields of this type already read into a plain object carry over to the
                    // subtype object that replaces it.
                    if (tmpAdventureCardData == null && obj != null) tmpAdventureCardData = new global::Fentera.Data.AdventureCardData(obj);
                    global::ProtoBuf.SubItemToken subItemTokenAdventureCardData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    // obj now holds the AdventureCardData, and the TrialData that follows in this
                    // record is set on it.
                    obj = Read(tmpAdventureCardData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenAdventureCardData, source);
                    break;
                case 1:
                    // The existing TrialData is passed in so the outcomes merge into it.
                    global::Fentera.Data.TrialData tmpTrialData = obj.TrialData;
                    global::ProtoBuf.SubItemToken subItemTokenTrialData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.TrialData tmpTrialData2 = Read(tmpTrialData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenTrialData, source);
                    if (tmpTrialData2 != null) obj.TrialData = tmpTrialData2;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        // An empty trial record still names the type, so it yields a TrialCardData rather than a
        // plain CardData; a trial card whose TrialData is null round-trips this way.
        if (obj == null) obj = new global::Fentera.Data.TrialCardData();
        return obj;
    }

    /// <summary>
    /// Writes only what AdventureCardData adds to TrialCardData.
    /// </summary>
    private static void Write(global::Fentera.Data.AdventureCardData obj, global::ProtoBuf.ProtoWriter dest) {
        // AdventureData is the only field; a card without one writes an empty record, and the
        // header one level up still names the type.
        global::Fentera.Data.AdventureData adventureData = obj.AdventureData;
        if (adventureData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(adventureData, dest);
            Write(adventureData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
    }

    private static global::Fentera.Data.AdventureCardData Read(global::Fentera.Data.AdventureCardData obj, global::ProtoBuf.ProtoReader source) {
        // No subtypes sit below this one, so the object is built up front and an empty record
        // still yields one.
        if (obj == null) obj = new global::Fentera.Data.AdventureCardData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // The target's AdventureData is merged into, so its lists get the read strings
                    // appended.
                    global::Fentera.Data.AdventureData tmpAdventureData = obj.AdventureData;
                    global::ProtoBuf.SubItemToken subItemTokenAdventureData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.AdventureData tmpAdventureData2 = Read(tmpAdventureData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenAdventureData, source);
                    if (tmpAdventureData2 != null) obj.AdventureData = tmpAdventureData2;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Writes only what EncounterCardData adds to CardData.
    /// </summary>
    private static void Write(global::Fentera.Data.EncounterCardData obj, global::ProtoBuf.ProtoWriter dest) {
        // Nothing here is optional: five headers and five values, so a record with every value 0
        // or false is ten bytes.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.ActivationCount, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.Revealed, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        // Repeatable is an integer, not a flag, and as a varint it costs one byte for 0 to 127.
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.Repeatable, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.HideToken, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.IsAdvancementCard, dest);
    }

    private static global::Fentera.Data.EncounterCardData Read(global::Fentera.Data.EncounterCardData obj, global::ProtoBuf.ProtoReader source) {
        // Built up front; when a plain object came first, the CardData Read hands in a copy
        // instead.
        if (obj == null) obj = new global::Fentera.Data.EncounterCardData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // Each value is assigned as read, so a merge overwrites the target's counters.
                    obj.ActivationCount = source.ReadInt32();
                    break;
                case 2:
                    obj.Revealed = source.ReadBoolean();
                    break;
                case 3:
                    obj.Repeatable = source.ReadInt32();
                    break;
                case 4:
                    obj.HideToken = source.ReadBoolean();
                    break;
                case 5:
                    obj.IsAdvancementCard = source.ReadBoolean();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Writes only what CompanionCardData adds to CardData. A field typed CompanionCardData
    /// elsewhere goes through the CardData overload, so the base fields are not lost.
    /// </summary>
    private static void Write(global::Fentera.Data.CompanionCardData obj, global::ProtoBuf.ProtoWriter dest) {
        // StatsData is written only when set, as its own nested record.
        global::Fentera.Data.CompanionStatsData statsData = obj.StatsData;
        if (statsData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(statsData, dest);
            Write(statsData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        // Both counters are always written; a negative one takes ten bytes like any negative
        // Int32.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.DisabledSteps, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.DisabledCounter, dest);
    }

    private static global::Fentera.Data.CompanionCardData Read(global::Fentera.Data.CompanionCardData obj, global::ProtoBuf.ProtoReader source) {
        // Built up front like the encounter Read; the CardData Read supplies a copy when it
        // already holds a plain object.
        if (obj == null) obj = new global::Fentera.Data.CompanionCardData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // Existing stats are passed in and merged, and the result is stored back.
                    global::Fentera.Data.CompanionStatsData tmpStatsData = obj.StatsData;
                    global::ProtoBuf.SubItemToken subItemTokenStatsData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.CompanionStatsData tmpStatsData2 = Read(tmpStatsData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenStatsData, source);
                    if (tmpStatsData2 != null) obj.StatsData = tmpStatsData2;
                    break;
                case 2:
                    obj.DisabledSteps = source.ReadInt32();
                    break;
                case 3:
                    obj.DisabledCounter = source.ReadInt32();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Each card is written through the CardData overload, so every card keeps its type. A null
    /// entry is left out.
    /// </summary>
    private static void Write(global::Fentera.Data.CardSetData obj, global::ProtoBuf.ProtoWriter dest) {
        // Both a null list and an empty one write nothing, and both read back as the target's list
        // unchanged.
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> cardData = obj.CardData;
        if (cardData != null) {
            foreach (global::Fentera.Data.CardData cardData2 in cardData) {
                // A null entry has no record form, so it is left out.
                if (cardData2 == null) continue;
                // Each card gets its own field-1 header; protobuf packs only scalar values, never
                // nested records.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(cardData2, dest);
                Write(cardData2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
    }

    private static global::Fentera.Data.CardSetData Read(global::Fentera.Data.CardSetData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.CardSetData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // An existing list is appended to, not cleared, so reading into a set that
                    // already holds cards keeps them in front of the read ones.
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpCardData = obj.CardData;
                    if (tmpCardData == null) {
                        tmpCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.CardData = tmpCardData;
                    }
                    // The number is saved so that TryReadFieldHeader takes the next header only
                    // when it repeats this number; any other header is left for the outer loop.
                    int lenCardData = source.FieldNumber;
                    do {
                        // Each item starts from null, so the CardData Read decides the item's type
                        // from its own record.
                        global::Fentera.Data.CardData tmpCardDataItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenCardData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpCardDataItem2 = Read(tmpCardDataItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenCardData, source);
                        // The CardData Read never returns null, so every item the stream carries
                        // lands in the list.
                        tmpCardData.Add(tmpCardDataItem2);
                    } while (source.TryReadFieldHeader(lenCardData));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// The base sort method has no fields of its own; a subtype is written as a nested record
    /// under field 100, and an empty record still reads back as the same type.
    /// </summary>
    private static void Write(global::Fentera.Data.CardSortMethodData obj, global::ProtoBuf.ProtoWriter dest) {
        // A plain sort method matches no cast and writes an empty record.
        global::Fentera.Data.CardSortMethodEvenlyDistributeData cardSortMethodEvenlyDistributeData = obj as global::Fentera.Data.CardSortMethodEvenlyDistributeData;
        if (cardSortMethodEvenlyDistributeData != null) {
            // Field 100 pairs with case 100 in the matching Read; only this one subtype is known
            // here.
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            // The nested record is the same object as the one being written, so no
            // instance is passed: on a deep stack the writer's recursion check would
            // otherwise find it twice.
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
            Write(cardSortMethodEvenlyDistributeData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
    }

    private static global::Fentera.Data.CardSortMethodData Read(global::Fentera.Data.CardSortMethodData obj, global::ProtoBuf.ProtoReader source) {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            // The object is made only when a field of this type itself arrives, since a
            // subtype record, which Write puts first, decides which type to make.
            if (obj == null && fieldNumber < 100) obj = new global::Fentera.Data.CardSortMethodData();
            switch (fieldNumber) {
                case 100:
                    // No copy is made here: the base has no fields to carry over, so a plain
                    // object in obj is replaced by the new subtype object from the nested Read.
                    global::Fentera.Data.CardSortMethodEvenlyDistributeData tmpCardSortMethodEvenlyDistributeData = obj as global::Fentera.Data.CardSortMethodEvenlyDistributeData;
                    global::ProtoBuf.SubItemToken subItemTokenCardSortMethodEvenlyDistributeData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    obj = Read(tmpCardSortMethodEvenlyDistributeData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenCardSortMethodEvenlyDistributeData, source);
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        // An empty record lands here with obj null and becomes a plain CardSortMethodData, which
        // is how a plain method round-trips.
        if (obj == null) obj = new global::Fentera.Data.CardSortMethodData();
        return obj;
    }

    private static void Write(global::Fentera.Data.CardSortMethodEvenlyDistributeData obj, global::ProtoBuf.ProtoWriter dest) {
        // GroupId is left out when null, so a merge keeps the target's GroupId.
        string groupId = obj.GroupId;
        if (groupId != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(groupId, dest);
        }
        // Random is always written, so a false value also overwrites on merge.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.Random, dest);
    }

    private static global::Fentera.Data.CardSortMethodEvenlyDistributeData Read(global::Fentera.Data.CardSortMethodEvenlyDistributeData obj, global::ProtoBuf.ProtoReader source) {
        // Built up front; CardSortMethodData's case 100 passes null or an existing object of this
        // type.
        if (obj == null) obj = new global::Fentera.Data.CardSortMethodEvenlyDistributeData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    string tmpGroupId = source.ReadString();
                    // A null read leaves GroupId as it was.
                    if (tmpGroupId != null) obj.GroupId = tmpGroupId;
                    break;
                case 2:
                    obj.Random = source.ReadBoolean();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// One repeated field a deck, in the order the fields are declared. Cards keep their types
    /// through the CardData overload.
    /// </summary>
    private static void Write(global::Fentera.Data.DeckData obj, global::ProtoBuf.ProtoWriter dest) {
        // A null or empty deck writes nothing; on read, the target keeps its own list for that
        // field, null or not.
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> encounterDeck = obj.EncounterDeck;
        if (encounterDeck != null) {
            foreach (global::Fentera.Data.CardData encounterDeck2 in encounterDeck) {
                // A null entry has no record form, so it is left out.
                if (encounterDeck2 == null) continue;
                // The field-1 tag is (1 << 3) | 2 = 10, one byte, so each card costs that byte, a
                // length varint and its record.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(encounterDeck2, dest);
                Write(encounterDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> monsterDeck = obj.MonsterDeck;
        if (monsterDeck != null) {
            foreach (global::Fentera.Data.CardData monsterDeck2 in monsterDeck) {
                // A null entry has no record form, so it is left out.
                if (monsterDeck2 == null) continue;
                // A card object that sits in two decks is written twice and reads back as two
                // separate objects.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(monsterDeck2, dest);
                Write(monsterDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> companionDeck = obj.CompanionDeck;
        if (companionDeck != null) {
            foreach (global::Fentera.Data.CardData companionDeck2 in companionDeck) {
                // A null entry has no record form, so it is left out.
                if (companionDeck2 == null) continue;
                // A card's record alone decides its type, so companion cards come back as
                // CompanionCardData through field 102 whichever deck held them.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(companionDeck2, dest);
                Write(companionDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> equipmentDeck = obj.EquipmentDeck;
        if (equipmentDeck != null) {
            foreach (global::Fentera.Data.CardData equipmentDeck2 in equipmentDeck) {
                // A null entry has no record form, so it is left out.
                if (equipmentDeck2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(equipmentDeck2, dest);
                Write(equipmentDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> blessingDeck = obj.BlessingDeck;
        if (blessingDeck != null) {
            foreach (global::Fentera.Data.CardData blessingDeck2 in blessingDeck) {
                // A null entry has no record form, so it is left out.
                if (blessingDeck2 == null) continue;
                // Blessing and curse decks, fields 5 and 6, use the same form as the decks before
                // them.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(blessingDeck2, dest);
                Write(blessingDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> curseDeck = obj.CurseDeck;
        if (curseDeck != null) {
            foreach (global::Fentera.Data.CardData curseDeck2 in curseDeck) {
                // A null entry has no record form, so it is left out.
                if (curseDeck2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(curseDeck2, dest);
                Write(curseDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> supplyDeck = obj.SupplyDeck;
        if (supplyDeck != null) {
            foreach (global::Fentera.Data.CardData supplyDeck2 in supplyDeck) {
                // A null entry has no record form, so it is left out.
                if (supplyDeck2 == null) continue;
                // Saved data carries only these numbers, so reordering the properties must not
                // renumber them.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(supplyDeck2, dest);
                Write(supplyDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> painDeck = obj.PainDeck;
        if (painDeck != null) {
            foreach (global::Fentera.Data.CardData painDeck2 in painDeck) {
                // A null entry has no record form, so it is left out.
                if (painDeck2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(painDeck2, dest);
                Write(painDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> encounterDiscardDeck = obj.EncounterDiscardDeck;
        if (encounterDiscardDeck != null) {
            foreach (global::Fentera.Data.CardData encounterDiscardDeck2 in encounterDiscardDeck) {
                // A null entry has no record form, so it is left out.
                if (encounterDiscardDeck2 == null) continue;
                // Discard piles take fields 9 to 16 in the same order as the decks, with the
                // generic pile last.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(encounterDiscardDeck2, dest);
                Write(encounterDiscardDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> monsterDiscardDeck = obj.MonsterDiscardDeck;
        if (monsterDiscardDeck != null) {
            foreach (global::Fentera.Data.CardData monsterDiscardDeck2 in monsterDiscardDeck) {
                // A null entry has no record form, so it is left out.
                if (monsterDiscardDeck2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(10, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(monsterDiscardDeck2, dest);
                Write(monsterDiscardDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> equipmentDiscardDeck = obj.EquipmentDiscardDeck;
        if (equipmentDiscardDeck != null) {
            foreach (global::Fentera.Data.CardData equipmentDiscardDeck2 in equipmentDiscardDeck) {
                // A null entry has no record form, so it is left out.
                if (equipmentDiscardDeck2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(11, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(equipmentDiscardDeck2, dest);
                Write(equipmentDiscardDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> blessingDiscardDeck = obj.BlessingDiscardDeck;
        if (blessingDiscardDeck != null) {
            foreach (global::Fentera.Data.CardData blessingDiscardDeck2 in blessingDiscardDeck) {
                // A null entry has no record form, so it is left out.
                if (blessingDiscardDeck2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(12, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(blessingDiscardDeck2, dest);
                Write(blessingDiscardDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> curseDiscardDeck = obj.CurseDiscardDeck;
        if (curseDiscardDeck != null) {
            foreach (global::Fentera.Data.CardData curseDiscardDeck2 in curseDiscardDeck) {
                // A null entry has no record form, so it is left out.
                if (curseDiscardDeck2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(13, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(curseDiscardDeck2, dest);
                Write(curseDiscardDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> supplyDiscardDeck = obj.SupplyDiscardDeck;
        if (supplyDiscardDeck != null) {
            foreach (global::Fentera.Data.CardData supplyDiscardDeck2 in supplyDiscardDeck) {
                // A null entry has no record form, so it is left out.
                if (supplyDiscardDeck2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(14, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(supplyDiscardDeck2, dest);
                Write(supplyDiscardDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> painDiscardDeck = obj.PainDiscardDeck;
        if (painDiscardDeck != null) {
            foreach (global::Fentera.Data.CardData painDiscardDeck2 in painDiscardDeck) {
                // A null entry has no record form, so it is left out.
                if (painDiscardDeck2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(painDiscardDeck2, dest);
                Write(painDiscardDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> genericDiscardDeck = obj.GenericDiscardDeck;
        if (genericDiscardDeck != null) {
            foreach (global::Fentera.Data.CardData genericDiscardDeck2 in genericDiscardDeck) {
                // A null entry has no record form, so it is left out.
                if (genericDiscardDeck2 == null) continue;
                // Fields 16 and up need two-byte tags, (16 << 3) | 2 = 130 being 0x82 0x01, so the
                // last six lists spend one more byte per card than the first fifteen.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(16, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(genericDiscardDeck2, dest);
                Write(genericDiscardDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> banishDeck = obj.BanishDeck;
        if (banishDeck != null) {
            foreach (global::Fentera.Data.CardData banishDeck2 in banishDeck) {
                // A null entry has no record form, so it is left out.
                if (banishDeck2 == null) continue;
                // The banish deck at 17 and the stockpiles at 18 to 21 close the record; each list
                // is written whole before the next begins.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(17, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(banishDeck2, dest);
                Write(banishDeck2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> encounterStockpile = obj.EncounterStockpile;
        if (encounterStockpile != null) {
            foreach (global::Fentera.Data.CardData encounterStockpile2 in encounterStockpile) {
                // A null entry has no record form, so it is left out.
                if (encounterStockpile2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(18, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(encounterStockpile2, dest);
                Write(encounterStockpile2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> equipmentStockpile = obj.EquipmentStockpile;
        if (equipmentStockpile != null) {
            foreach (global::Fentera.Data.CardData equipmentStockpile2 in equipmentStockpile) {
                // A null entry has no record form, so it is left out.
                if (equipmentStockpile2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(19, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(equipmentStockpile2, dest);
                Write(equipmentStockpile2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> encounterStockpileDiscard = obj.EncounterStockpileDiscard;
        if (encounterStockpileDiscard != null) {
            foreach (global::Fentera.Data.CardData encounterStockpileDiscard2 in encounterStockpileDiscard) {
                // A null entry has no record form, so it is left out.
                if (encounterStockpileDiscard2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(20, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(encounterStockpileDiscard2, dest);
                Write(encounterStockpileDiscard2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> equipmentStockpileDiscard = obj.EquipmentStockpileDiscard;
        if (equipmentStockpileDiscard != null) {
            foreach (global::Fentera.Data.CardData equipmentStockpileDiscard2 in equipmentStockpileDiscard) {
                // A null entry has no record form, so it is left out.
                if (equipmentStockpileDiscard2 == null) continue;
                // This is the last list, so a DeckData whose lists are all null or empty writes an
                // empty record.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(21, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(equipmentStockpileDiscard2, dest);
                Write(equipmentStockpileDiscard2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
    }

    private static global::Fentera.Data.DeckData Read(global::Fentera.Data.DeckData obj, global::ProtoBuf.ProtoReader source) {
        // Built up front, since DeckData has no subtypes and nothing in the record decides its
        // type.
        if (obj == null) obj = new global::Fentera.Data.DeckData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpEncounterDeck = obj.EncounterDeck;
                    if (tmpEncounterDeck == null) {
                        tmpEncounterDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.EncounterDeck = tmpEncounterDeck;
                    }
                    // Trace for three encounter cards in a row: the outer loop reads the first
                    // header, the do reads card one, TryReadFieldHeader takes the second and third
                    // headers, and its fourth call finds another number and returns false.
                    int lenEncounterDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpEncounterDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenEncounterDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpEncounterDeckItem2 = Read(tmpEncounterDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenEncounterDeck, source);
                        // Read cards are appended after any the target's deck already holds.
                        tmpEncounterDeck.Add(tmpEncounterDeckItem2);
                    } while (source.TryReadFieldHeader(lenEncounterDeck));
                    break;
                case 2:
                    // If the stream split field-2 items between other fields, each run would
                    // append to this same list in stream order.
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpMonsterDeck = obj.MonsterDeck;
                    if (tmpMonsterDeck == null) {
                        tmpMonsterDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.MonsterDeck = tmpMonsterDeck;
                    }
                    int lenMonsterDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpMonsterDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenMonsterDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpMonsterDeckItem2 = Read(tmpMonsterDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenMonsterDeck, source);
                        tmpMonsterDeck.Add(tmpMonsterDeckItem2);
                    } while (source.TryReadFieldHeader(lenMonsterDeck));
                    break;
                case 3:
                    // The list is created and assigned before the first item is read, so the deck
                    // exists even if an item's read throws.
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpCompanionDeck = obj.CompanionDeck;
                    if (tmpCompanionDeck == null) {
                        tmpCompanionDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.CompanionDeck = tmpCompanionDeck;
                    }
                    int lenCompanionDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpCompanionDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenCompanionDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpCompanionDeckItem2 = Read(tmpCompanionDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenCompanionDeck, source);
                        // Each read list holds no null, because null cards were never written.
                        tmpCompanionDeck.Add(tmpCompanionDeckItem2);
                    } while (source.TryReadFieldHeader(lenCompanionDeck));
                    break;
                case 4:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpEquipmentDeck = obj.EquipmentDeck;
                    if (tmpEquipmentDeck == null) {
                        tmpEquipmentDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.EquipmentDeck = tmpEquipmentDeck;
                    }
                    int lenEquipmentDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpEquipmentDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenEquipmentDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpEquipmentDeckItem2 = Read(tmpEquipmentDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenEquipmentDeck, source);
                        tmpEquipmentDeck.Add(tmpEquipmentDeckItem2);
                    } while (source.TryReadFieldHeader(lenEquipmentDeck));
                    break;
                case 5:
                    // Any mix of card subtypes in one list reads back item by item.
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpBlessingDeck = obj.BlessingDeck;
                    if (tmpBlessingDeck == null) {
                        tmpBlessingDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.BlessingDeck = tmpBlessingDeck;
                    }
                    int lenBlessingDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpBlessingDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenBlessingDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpBlessingDeckItem2 = Read(tmpBlessingDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenBlessingDeck, source);
                        tmpBlessingDeck.Add(tmpBlessingDeckItem2);
                    } while (source.TryReadFieldHeader(lenBlessingDeck));
                    break;
                case 6:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpCurseDeck = obj.CurseDeck;
                    if (tmpCurseDeck == null) {
                        tmpCurseDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.CurseDeck = tmpCurseDeck;
                    }
                    int lenCurseDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpCurseDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenCurseDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpCurseDeckItem2 = Read(tmpCurseDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenCurseDeck, source);
                        tmpCurseDeck.Add(tmpCurseDeckItem2);
                    } while (source.TryReadFieldHeader(lenCurseDeck));
                    break;
                case 7:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpSupplyDeck = obj.SupplyDeck;
                    if (tmpSupplyDeck == null) {
                        tmpSupplyDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.SupplyDeck = tmpSupplyDeck;
                    }
                    int lenSupplyDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpSupplyDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenSupplyDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpSupplyDeckItem2 = Read(tmpSupplyDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenSupplyDeck, source);
                        tmpSupplyDeck.Add(tmpSupplyDeckItem2);
                    } while (source.TryReadFieldHeader(lenSupplyDeck));
                    break;
                case 8:
                    // Pain deck, field 8, is the last of the draw decks.
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpPainDeck = obj.PainDeck;
                    if (tmpPainDeck == null) {
                        tmpPainDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.PainDeck = tmpPainDeck;
                    }
                    int lenPainDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpPainDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenPainDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpPainDeckItem2 = Read(tmpPainDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenPainDeck, source);
                        tmpPainDeck.Add(tmpPainDeckItem2);
                    } while (source.TryReadFieldHeader(lenPainDeck));
                    break;
                // Discard piles are read like the decks; the case order matches the field numbers,
                // but the reader does not depend on the stream following it.
                case 9:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpEncounterDiscardDeck = obj.EncounterDiscardDeck;
                    if (tmpEncounterDiscardDeck == null) {
                        tmpEncounterDiscardDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.EncounterDiscardDeck = tmpEncounterDiscardDeck;
                    }
                    int lenEncounterDiscardDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpEncounterDiscardDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenEncounterDiscardDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpEncounterDiscardDeckItem2 = Read(tmpEncounterDiscardDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenEncounterDiscardDeck, source);
                        tmpEncounterDiscardDeck.Add(tmpEncounterDiscardDeckItem2);
                    } while (source.TryReadFieldHeader(lenEncounterDiscardDeck));
                    break;
                case 10:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpMonsterDiscardDeck = obj.MonsterDiscardDeck;
                    if (tmpMonsterDiscardDeck == null) {
                        tmpMonsterDiscardDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.MonsterDiscardDeck = tmpMonsterDiscardDeck;
                    }
                    int lenMonsterDiscardDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpMonsterDiscardDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenMonsterDiscardDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpMonsterDiscardDeckItem2 = Read(tmpMonsterDiscardDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenMonsterDiscardDeck, source);
                        tmpMonsterDiscardDeck.Add(tmpMonsterDiscardDeckItem2);
                    } while (source.TryReadFieldHeader(lenMonsterDiscardDeck));
                    break;
                case 11:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpEquipmentDiscardDeck = obj.EquipmentDiscardDeck;
                    if (tmpEquipmentDiscardDeck == null) {
                        tmpEquipmentDiscardDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.EquipmentDiscardDeck = tmpEquipmentDiscardDeck;
                    }
                    int lenEquipmentDiscardDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpEquipmentDiscardDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenEquipmentDiscardDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpEquipmentDiscardDeckItem2 = Read(tmpEquipmentDiscardDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenEquipmentDiscardDeck, source);
                        tmpEquipmentDiscardDeck.Add(tmpEquipmentDiscardDeckItem2);
                    } while (source.TryReadFieldHeader(lenEquipmentDiscardDeck));
                    break;
                case 12:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpBlessingDiscardDeck = obj.BlessingDiscardDeck;
                    if (tmpBlessingDiscardDeck == null) {
                        tmpBlessingDiscardDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.BlessingDiscardDeck = tmpBlessingDiscardDeck;
                    }
                    int lenBlessingDiscardDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpBlessingDiscardDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenBlessingDiscardDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpBlessingDiscardDeckItem2 = Read(tmpBlessingDiscardDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenBlessingDiscardDeck, source);
                        tmpBlessingDiscardDeck.Add(tmpBlessingDiscardDeckItem2);
                    } while (source.TryReadFieldHeader(lenBlessingDiscardDeck));
                    break;
                case 13:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpCurseDiscardDeck = obj.CurseDiscardDeck;
                    if (tmpCurseDiscardDeck == null) {
                        tmpCurseDiscardDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.CurseDiscardDeck = tmpCurseDiscardDeck;
                    }
                    int lenCurseDiscardDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpCurseDiscardDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenCurseDiscardDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpCurseDiscardDeckItem2 = Read(tmpCurseDiscardDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenCurseDiscardDeck, source);
                        tmpCurseDiscardDeck.Add(tmpCurseDiscardDeckItem2);
                    } while (source.TryReadFieldHeader(lenCurseDiscardDeck));
                    break;
                case 14:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpSupplyDiscardDeck = obj.SupplyDiscardDeck;
                    if (tmpSupplyDiscardDeck == null) {
                        tmpSupplyDiscardDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.SupplyDiscardDeck = tmpSupplyDiscardDeck;
                    }
                    int lenSupplyDiscardDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpSupplyDiscardDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenSupplyDiscardDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpSupplyDiscardDeckItem2 = Read(tmpSupplyDiscardDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenSupplyDiscardDeck, source);
                        tmpSupplyDiscardDeck.Add(tmpSupplyDiscardDeckItem2);
                    } while (source.TryReadFieldHeader(lenSupplyDiscardDeck));
                    break;
                case 15:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpPainDiscardDeck = obj.PainDiscardDeck;
                    if (tmpPainDiscardDeck == null) {
                        tmpPainDiscardDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.PainDiscardDeck = tmpPainDiscardDeck;
                    }
                    int lenPainDiscardDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpPainDiscardDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenPainDiscardDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpPainDiscardDeckItem2 = Read(tmpPainDiscardDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenPainDiscardDeck, source);
                        tmpPainDiscardDeck.Add(tmpPainDiscardDeckItem2);
                    } while (source.TryReadFieldHeader(lenPainDiscardDeck));
                    break;
                case 16:
                    // Field 16's header takes two bytes in the stream but arrives here as the
                    // plain number 16.
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpGenericDiscardDeck = obj.GenericDiscardDeck;
                    if (tmpGenericDiscardDeck == null) {
                        tmpGenericDiscardDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.GenericDiscardDeck = tmpGenericDiscardDeck;
                    }
                    int lenGenericDiscardDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpGenericDiscardDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenGenericDiscardDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpGenericDiscardDeckItem2 = Read(tmpGenericDiscardDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenGenericDiscardDeck, source);
                        tmpGenericDiscardDeck.Add(tmpGenericDiscardDeckItem2);
                    } while (source.TryReadFieldHeader(lenGenericDiscardDeck));
                    break;
                case 17:
                    // BanishDeck is appended to, like every other deck.
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpBanishDeck = obj.BanishDeck;
                    if (tmpBanishDeck == null) {
                        tmpBanishDeck = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.BanishDeck = tmpBanishDeck;
                    }
                    int lenBanishDeck = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpBanishDeckItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenBanishDeck = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpBanishDeckItem2 = Read(tmpBanishDeckItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenBanishDeck, source);
                        tmpBanishDeck.Add(tmpBanishDeckItem2);
                    } while (source.TryReadFieldHeader(lenBanishDeck));
                    break;
                case 18:
                    // The stockpiles, fields 18 to 21, close the switch.
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpEncounterStockpile = obj.EncounterStockpile;
                    if (tmpEncounterStockpile == null) {
                        tmpEncounterStockpile = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.EncounterStockpile = tmpEncounterStockpile;
                    }
                    int lenEncounterStockpile = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpEncounterStockpileItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenEncounterStockpile = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpEncounterStockpileItem2 = Read(tmpEncounterStockpileItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenEncounterStockpile, source);
                        tmpEncounterStockpile.Add(tmpEncounterStockpileItem2);
                    } while (source.TryReadFieldHeader(lenEncounterStockpile));
                    break;
                case 19:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpEquipmentStockpile = obj.EquipmentStockpile;
                    if (tmpEquipmentStockpile == null) {
                        tmpEquipmentStockpile = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.EquipmentStockpile = tmpEquipmentStockpile;
                    }
                    int lenEquipmentStockpile = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpEquipmentStockpileItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenEquipmentStockpile = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpEquipmentStockpileItem2 = Read(tmpEquipmentStockpileItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenEquipmentStockpile, source);
                        tmpEquipmentStockpile.Add(tmpEquipmentStockpileItem2);
                    } while (source.TryReadFieldHeader(lenEquipmentStockpile));
                    break;
                case 20:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpEncounterStockpileDiscard = obj.EncounterStockpileDiscard;
                    if (tmpEncounterStockpileDiscard == null) {
                        tmpEncounterStockpileDiscard = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.EncounterStockpileDiscard = tmpEncounterStockpileDiscard;
                    }
                    int lenEncounterStockpileDiscard = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpEncounterStockpileDiscardItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenEncounterStockpileDiscard = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpEncounterStockpileDiscardItem2 = Read(tmpEncounterStockpileDiscardItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenEncounterStockpileDiscard, source);
                        tmpEncounterStockpileDiscard.Add(tmpEncounterStockpileDiscardItem2);
                    } while (source.TryReadFieldHeader(lenEncounterStockpileDiscard));
                    break;
                case 21:
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpEquipmentStockpileDiscard = obj.EquipmentStockpileDiscard;
                    if (tmpEquipmentStockpileDiscard == null) {
                        tmpEquipmentStockpileDiscard = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.EquipmentStockpileDiscard = tmpEquipmentStockpileDiscard;
                    }
                    int lenEquipmentStockpileDiscard = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpEquipmentStockpileDiscardItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenEquipmentStockpileDiscard = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpEquipmentStockpileDiscardItem2 = Read(tmpEquipmentStockpileDiscardItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenEquipmentStockpileDiscard, source);
                        tmpEquipmentStockpileDiscard.Add(tmpEquipmentStockpileDiscardItem2);
                    } while (source.TryReadFieldHeader(lenEquipmentStockpileDiscard));
                    break;
                default:
                    // Unknown numbers, such as a deck this reader does not know, are skipped
                    // whole.
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// The floats are written as Fixed32, the wire type that WriteSingle writes and ReadSingle
    /// expects.
    /// </summary>
    private static void Write(global::Fentera.Data.DungeonData obj, global::ProtoBuf.ProtoWriter dest) {
        // LevelIndex and MapSlotRunningTotal are always written, so a merge sets both.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.LevelIndex, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.MapSlotRunningTotal, dest);
        // Each level goes through the DungeonLevelData overload in list order.
        global::System.Collections.Generic.List<global::Fentera.Data.DungeonLevelData> levels = obj.Levels;
        if (levels != null) {
            foreach (global::Fentera.Data.DungeonLevelData levels2 in levels) {
                // A null entry has no record form, so it is left out.
                if (levels2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(levels2, dest);
                Write(levels2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        // The size goes through the DungeonSizeData overload, so an endless or fit size keeps its
        // type through field 100 or 101.
        global::Fentera.Data.DungeonSizeData sizeData = obj.SizeData;
        if (sizeData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(sizeData, dest);
            Write(sizeData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        // The difficulty and shuffle-count offsets are Int32 varints; a negative offset costs ten
        // bytes.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.PendulumDifficultyOffset, dest);
        // Each float costs exactly four bytes after its tag, whatever its value.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(obj.PendulumTimeOffset, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(7, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.ChanceDifficultyOffset, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(8, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.ChanceShuffleCountOffset, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(9, global::ProtoBuf.WireType.Fixed32, dest);
        global::ProtoBuf.ProtoWriter.WriteSingle(obj.ChanceShuffleSpeedOffset, dest);
    }

    private static global::Fentera.Data.DungeonData Read(global::Fentera.Data.DungeonData obj, global::ProtoBuf.ProtoReader source) {
        // Built up front; DungeonData has no subtypes.
        if (obj == null) obj = new global::Fentera.Data.DungeonData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.LevelIndex = source.ReadInt32();
                    break;
                case 2:
                    obj.MapSlotRunningTotal = source.ReadInt32();
                    break;
                case 3:
                    // Read levels are appended after any the target already holds.
                    global::System.Collections.Generic.List<global::Fentera.Data.DungeonLevelData> tmpLevels = obj.Levels;
                    if (tmpLevels == null) {
                        tmpLevels = new global::System.Collections.Generic.List<global::Fentera.Data.DungeonLevelData>();
                        obj.Levels = tmpLevels;
                    }
                    int lenLevels = source.FieldNumber;
                    do {
                        global::Fentera.Data.DungeonLevelData tmpLevelsItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenLevels = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.DungeonLevelData tmpLevelsItem2 = Read(tmpLevelsItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenLevels, source);
                        tmpLevels.Add(tmpLevelsItem2);
                    } while (source.TryReadFieldHeader(lenLevels));
                    break;
                case 4:
                    // The existing size object is passed in. If it is a DungeonSizeFitData and the
                    // record holds field 101, the nested Read merges into it, while a record
                    // naming the endless type replaces it with a new object.
                    global::Fentera.Data.DungeonSizeData tmpSizeData = obj.SizeData;
                    global::ProtoBuf.SubItemToken subItemTokenSizeData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.DungeonSizeData tmpSizeData2 = Read(tmpSizeData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenSizeData, source);
                    if (tmpSizeData2 != null) obj.SizeData = tmpSizeData2;
                    break;
                case 5:
                    obj.PendulumDifficultyOffset = source.ReadInt32();
                    break;
                case 6:
                    // ReadSingle reads the four bytes that WriteSingle wrote.
                    obj.PendulumTimeOffset = source.ReadSingle();
                    break;
                case 7:
                    obj.ChanceDifficultyOffset = source.ReadInt32();
                    break;
                case 8:
                    obj.ChanceShuffleCountOffset = source.ReadInt32();
                    break;
                case 9:
                    obj.ChanceShuffleSpeedOffset = source.ReadSingle();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.DungeonLevelData obj, global::ProtoBuf.ProtoWriter dest) {
        // The layout is left out when null, and a merge then keeps the target's layout.
        global::Fentera.Data.MapLayoutData mapLayoutData = obj.MapLayoutData;
        if (mapLayoutData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(mapLayoutData, dest);
            Write(mapLayoutData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        // ExitCardId is left out when null.
        string exitCardId = obj.ExitCardId;
        if (exitCardId != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(exitCardId, dest);
        }
    }

    private static global::Fentera.Data.DungeonLevelData Read(global::Fentera.Data.DungeonLevelData obj, global::ProtoBuf.ProtoReader source) {
        // Built up front; DungeonLevelData has no subtypes.
        if (obj == null) obj = new global::Fentera.Data.DungeonLevelData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // The existing layout is passed in, but its slot array is replaced whenever
                    // the record carries slots.
                    global::Fentera.Data.MapLayoutData tmpMapLayoutData = obj.MapLayoutData;
                    global::ProtoBuf.SubItemToken subItemTokenMapLayoutData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.MapLayoutData tmpMapLayoutData2 = Read(tmpMapLayoutData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenMapLayoutData, source);
                    if (tmpMapLayoutData2 != null) obj.MapLayoutData = tmpMapLayoutData2;
                    break;
                case 2:
                    // A null read leaves ExitCardId as it was.
                    string tmpExitCardId = source.ReadString();
                    if (tmpExitCardId != null) obj.ExitCardId = tmpExitCardId;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// The base size has no fields of its own; the endless and fit sizes are written as nested
    /// records under fields 100 and 101 (GetKeyImpl maps both here).
    /// </summary>
    private static void Write(global::Fentera.Data.DungeonSizeData obj, global::ProtoBuf.ProtoWriter dest) {
        // Endless is tested before Fit; a plain DungeonSizeData matches neither and writes an
        // empty record.
        global::Fentera.Data.DungeonSizeEndlessData dungeonSizeEndlessData = obj as global::Fentera.Data.DungeonSizeEndlessData;
        global::Fentera.Data.DungeonSizeFitData dungeonSizeFitData = obj as global::Fentera.Data.DungeonSizeFitData;
        if (dungeonSizeEndlessData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            // The nested record is the same object as the one being written, so no
            // instance is passed: on a deep stack the writer's recursion check would
            // otherwise find it twice.
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
            Write(dungeonSizeEndlessData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        else if (dungeonSizeFitData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(101, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
            Write(dungeonSizeFitData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
    }

    private static global::Fentera.Data.DungeonSizeData Read(global::Fentera.Data.DungeonSizeData obj, global::ProtoBuf.ProtoReader source) {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            // The object is made only when a field of this type itself arrives, since a
            // subtype record, which Write puts first, decides which type to make.
            if (obj == null && fieldNumber < 100) obj = new global::Fentera.Data.DungeonSizeData();
            switch (fieldNumber) {
                // Trace: a fit size's record holds field 101 with ComboIndex, SizeIndex and its
                // used layouts inside; obj starts null, case 101 hands null to the fit Read, which
                // builds the object, and obj becomes it.
                case 100:
                    global::Fentera.Data.DungeonSizeEndlessData tmpDungeonSizeEndlessData = obj as global::Fentera.Data.DungeonSizeEndlessData;
                    global::ProtoBuf.SubItemToken subItemTokenDungeonSizeEndlessData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    obj = Read(tmpDungeonSizeEndlessData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenDungeonSizeEndlessData, source);
                    break;
                case 101:
                    global::Fentera.Data.DungeonSizeFitData tmpDungeonSizeFitData = obj as global::Fentera.Data.DungeonSizeFitData;
                    global::ProtoBuf.SubItemToken subItemTokenDungeonSizeFitData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    obj = Read(tmpDungeonSizeFitData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenDungeonSizeFitData, source);
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        // An empty record, written for a plain size, becomes a plain DungeonSizeData here.
        if (obj == null) obj = new global::Fentera.Data.DungeonSizeData();
        return obj;
    }

    /// <summary>
    /// The queue is written front first and reads back in the same order.
    /// </summary>
    private static void Write(global::Fentera.Data.DungeonSizeEndlessData obj, global::ProtoBuf.ProtoWriter dest) {
        global::System.Collections.Generic.List<global::Fentera.Data.MapLayoutData> mapLayoutDataQueue = obj.MapLayoutDataQueue;
        if (mapLayoutDataQueue != null) {
            foreach (global::Fentera.Data.MapLayoutData mapLayoutDataQueue2 in mapLayoutDataQueue) {
                // A null entry has no record form, so it is left out.
                if (mapLayoutDataQueue2 == null) continue;
                // Each queued layout goes through the MapLayoutData overload, which writes every
                // slot, null ones included.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(mapLayoutDataQueue2, dest);
                Write(mapLayoutDataQueue2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
    }

    private static global::Fentera.Data.DungeonSizeEndlessData Read(global::Fentera.Data.DungeonSizeEndlessData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.DungeonSizeEndlessData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // Read layouts are appended after any the target already queues.
                    global::System.Collections.Generic.List<global::Fentera.Data.MapLayoutData> tmpMapLayoutDataQueue = obj.MapLayoutDataQueue;
                    if (tmpMapLayoutDataQueue == null) {
                        tmpMapLayoutDataQueue = new global::System.Collections.Generic.List<global::Fentera.Data.MapLayoutData>();
                        obj.MapLayoutDataQueue = tmpMapLayoutDataQueue;
                    }
                    int lenMapLayoutDataQueue = source.FieldNumber;
                    do {
                        global::Fentera.Data.MapLayoutData tmpMapLayoutDataQueueItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenMapLayoutDataQueue = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.MapLayoutData tmpMapLayoutDataQueueItem2 = Read(tmpMapLayoutDataQueueItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenMapLayoutDataQueue, source);
                        tmpMapLayoutDataQueue.Add(tmpMapLayoutDataQueueItem2);
                    } while (source.TryReadFieldHeader(lenMapLayoutDataQueue));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    private static void Write(global::Fentera.Data.DungeonSizeFitData obj, global::ProtoBuf.ProtoWriter dest) {
        // Both indices are always written, so a merge overwrites them.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.ComboIndex, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.SizeIndex, dest);
        // Each used layout is a nested record under field 3, and null entries are left out.
        global::System.Collections.Generic.List<global::Fentera.Data.MapLayoutData> usedMapLayoutData = obj.UsedMapLayoutData;
        if (usedMapLayoutData != null) {
            foreach (global::Fentera.Data.MapLayoutData usedMapLayoutData2 in usedMapLayoutData) {
                // A null entry has no record form, so it is left out.
                if (usedMapLayoutData2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(usedMapLayoutData2, dest);
                Write(usedMapLayoutData2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
    }

    private static global::Fentera.Data.DungeonSizeFitData Read(global::Fentera.Data.DungeonSizeFitData obj, global::ProtoBuf.ProtoReader source) {
        // Built up front; DungeonSizeData's case 101 passes null or an existing fit object.
        if (obj == null) obj = new global::Fentera.Data.DungeonSizeFitData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.ComboIndex = source.ReadInt32();
                    break;
                case 2:
                    obj.SizeIndex = source.ReadInt32();
                    break;
                case 3:
                    // Read layouts are appended to the target's used list.
                    global::System.Collections.Generic.List<global::Fentera.Data.MapLayoutData> tmpUsedMapLayoutData = obj.UsedMapLayoutData;
                    if (tmpUsedMapLayoutData == null) {
                        tmpUsedMapLayoutData = new global::System.Collections.Generic.List<global::Fentera.Data.MapLayoutData>();
                        obj.UsedMapLayoutData = tmpUsedMapLayoutData;
                    }
                    int lenUsedMapLayoutData = source.FieldNumber;
                    do {
                        global::Fentera.Data.MapLayoutData tmpUsedMapLayoutDataItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenUsedMapLayoutData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.MapLayoutData tmpUsedMapLayoutDataItem2 = Read(tmpUsedMapLayoutDataItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenUsedMapLayoutData, source);
                        tmpUsedMapLayoutData.Add(tmpUsedMapLayoutDataItem2);
                    } while (source.TryReadFieldHeader(lenUsedMapLayoutData));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Writes no fields, so the record is always empty.
    /// </summary>
    private static void Write(global::Fentera.Data.DungeonSizeFitComboData obj, global::ProtoBuf.ProtoWriter dest) {
    }

    private static global::Fentera.Data.DungeonSizeFitComboData Read(global::Fentera.Data.DungeonSizeFitComboData obj, global::ProtoBuf.ProtoReader source) {
        // Every field is skipped, so anything in such a record is dropped and a fresh object comes
        // back.
        if (obj == null) obj = new global::Fentera.Data.DungeonSizeFitComboData();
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

    /// <summary>
    /// The slot indices are always written, so -1 (no slot) reads back as -1.
    /// </summary>
    private static void Write(global::Fentera.Data.MapData obj, global::ProtoBuf.ProtoWriter dest) {
        // Both move counters are always written, so a merge sets them.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.LevelMoveCounter, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.DungeonMoveCounter, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        // Each slot index of -1 takes a ten-byte varint.
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.CurrentSlotIndex, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.PreviousSlotIndex, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.ExitSlotIndex, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(6, global::ProtoBuf.WireType.Variant, dest);
        // AnecdotePlayed is always written, so false also overwrites on merge.
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.AnecdotePlayed, dest);
    }

    private static global::Fentera.Data.MapData Read(global::Fentera.Data.MapData obj, global::ProtoBuf.ProtoReader source) {
        // Built up front; every field is a plain value assigned as read.
        if (obj == null) obj = new global::Fentera.Data.MapData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.LevelMoveCounter = source.ReadInt32();
                    break;
                case 2:
                    obj.DungeonMoveCounter = source.ReadInt32();
                    break;
                case 3:
                    obj.CurrentSlotIndex = source.ReadInt32();
                    break;
                case 4:
                    obj.PreviousSlotIndex = source.ReadInt32();
                    break;
                case 5:
                    obj.ExitSlotIndex = source.ReadInt32();
                    break;
                case 6:
                    obj.AnecdotePlayed = source.ReadBoolean();
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// Every slot entry is written, in index order, since an entry's index is its grid position.
    /// </summary>
    private static void Write(global::Fentera.Data.MapLayoutData obj, global::ProtoBuf.ProtoWriter dest) {
        // The enum goes out as its underlying int, so renaming a member is harmless but changing
        // its value changes what saved data means.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32((int)obj.OrderMethod, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        // The width and height are written on their own; the slot count on read comes from the
        // entries, not from these two.
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.GridWidth, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.GridHeight, dest);
        // A null array writes no slot, so a merge keeps the target's array.
        global::Fentera.Data.MapSlotData[] slotData = obj.SlotData;
        if (slotData != null) {
            foreach (global::Fentera.Data.MapSlotData slotData2 in slotData) {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
                // A null entry is written as an empty record, so every entry after it keeps
                // its index, which is its grid position. It reads back as an empty slot.
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(slotData2, dest);
                if (slotData2 != null) Write(slotData2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
    }

    /// <summary>
    /// A new MapLayoutData starts with the default grid of empty slots; the slots in the stream
    /// replace that array as a whole. A layout written with an empty array writes no slot, so it
    /// reads back with the array of the object read into.
    /// </summary>
    private static global::Fentera.Data.MapLayoutData Read(global::Fentera.Data.MapLayoutData obj, global::ProtoBuf.ProtoReader source) {
        // Slots are gathered in a local list so the array is built once, at its final length,
        // after the record ends.
        global::System.Collections.Generic.List<global::Fentera.Data.MapSlotData> readSlotData = null;
        if (obj == null) obj = new global::Fentera.Data.MapLayoutData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // A C# enum cast does not check its value, so an int with no matching member
                    // is stored as it is.
                    obj.OrderMethod = (global::Fentera.Data.MapLayoutData.OrderMethodType)source.ReadInt32();
                    break;
                case 2:
                    obj.GridWidth = source.ReadInt32();
                    break;
                case 3:
                    obj.GridHeight = source.ReadInt32();
                    break;
                case 4:
                    if (readSlotData == null) readSlotData = new global::System.Collections.Generic.List<global::Fentera.Data.MapSlotData>();
                    // The saved number lets TryReadFieldHeader take consecutive slot headers; a
                    // run broken by other fields continues into the same local list.
                    int lenSlotData = source.FieldNumber;
                    do {
                        global::Fentera.Data.MapSlotData tmpSlotDataItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenSlotData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        // Each slot starts from null, so the empty record written for a null entry
                        // becomes a new MapSlotData.
                        global::Fentera.Data.MapSlotData tmpSlotDataItem2 = Read(tmpSlotDataItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenSlotData, source);
                        readSlotData.Add(tmpSlotDataItem2);
                    } while (source.TryReadFieldHeader(lenSlotData));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        // The read entries replace the array rather than adding to it, so a layout read into
        // a new object does not keep the empty default slots.
        if (readSlotData != null) obj.SlotData = readSlotData.ToArray();
        return obj;
    }

    private static void Write(global::Fentera.Data.MapSlotData obj, global::ProtoBuf.ProtoWriter dest) {
        // AllowedCategories and Entry are always written, so a merge sets both.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.AllowedCategories, dest);
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteBoolean(obj.Entry, dest);
        // Cards on a slot go through the CardData overload and keep their types.
        global::System.Collections.Generic.List<global::Fentera.Data.CardData> cardData = obj.CardData;
        if (cardData != null) {
            foreach (global::Fentera.Data.CardData cardData2 in cardData) {
                // A null entry has no record form, so it is left out.
                if (cardData2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(cardData2, dest);
                Write(cardData2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
        // Each spice goes out as its own nested record under field 4, and null entries are left
        // out.
        global::System.Collections.Generic.List<global::Fentera.Data.SpiceData> spiceData = obj.SpiceData;
        if (spiceData != null) {
            foreach (global::Fentera.Data.SpiceData spiceData2 in spiceData) {
                // A null entry has no record form, so it is left out.
                if (spiceData2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(spiceData2, dest);
                Write(spiceData2, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
            }
        }
    }

    private static global::Fentera.Data.MapSlotData Read(global::Fentera.Data.MapSlotData obj, global::ProtoBuf.ProtoReader source) {
        // Built up front; MapLayoutData's Read passes null for every slot.
        if (obj == null) obj = new global::Fentera.Data.MapSlotData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.AllowedCategories = source.ReadInt32();
                    break;
                case 2:
                    obj.Entry = source.ReadBoolean();
                    break;
                case 3:
                    // Cards are appended after any the slot already holds.
                    global::System.Collections.Generic.List<global::Fentera.Data.CardData> tmpCardData = obj.CardData;
                    if (tmpCardData == null) {
                        tmpCardData = new global::System.Collections.Generic.List<global::Fentera.Data.CardData>();
                        obj.CardData = tmpCardData;
                    }
                    int lenCardData = source.FieldNumber;
                    do {
                        global::Fentera.Data.CardData tmpCardDataItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenCardData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.CardData tmpCardDataItem2 = Read(tmpCardDataItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenCardData, source);
                        tmpCardData.Add(tmpCardDataItem2);
                    } while (source.TryReadFieldHeader(lenCardData));
                    break;
                case 4:
                    // Spice entries are appended the same way.
                    global::System.Collections.Generic.List<global::Fentera.Data.SpiceData> tmpSpiceData = obj.SpiceData;
                    if (tmpSpiceData == null) {
                        tmpSpiceData = new global::System.Collections.Generic.List<global::Fentera.Data.SpiceData>();
                        obj.SpiceData = tmpSpiceData;
                    }
                    int lenSpiceData = source.FieldNumber;
                    do {
                        global::Fentera.Data.SpiceData tmpSpiceDataItem = null;
                        global::ProtoBuf.SubItemToken subItemTokenSpiceData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Fentera.Data.SpiceData tmpSpiceDataItem2 = Read(tmpSpiceDataItem, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenSpiceData, source);
                        tmpSpiceData.Add(tmpSpiceDataItem2);
                    } while (source.TryReadFieldHeader(lenSpiceData));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// An OrderMethodType on its own (Serialize slot 33, for a bare value or a list item) is written
    /// as field 1, a Variant Int32. The model writes no header for an enum, so this writes its own.
    /// </summary>
    private static void Write(global::Fentera.Data.MapLayoutData.OrderMethodType obj, global::ProtoBuf.ProtoWriter dest) {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        // Example: a member whose value is 2 is written as tag 8, which is (1 << 3) | 0, followed
        // by the byte 2.
        global::ProtoBuf.ProtoWriter.WriteInt32((int)obj, dest);
    }

    /// <summary>
    /// Unlike Write, this reads only the value: the model has already read the field-1 header when it
    /// calls Deserialize for an enum. The value passed in is replaced.
    /// </summary>
    private static global::Fentera.Data.MapLayoutData.OrderMethodType Read(global::Fentera.Data.MapLayoutData.OrderMethodType obj, global::ProtoBuf.ProtoReader source) {
        // Any int comes back as the cast result, whether or not it names a member.
        return (global::Fentera.Data.MapLayoutData.OrderMethodType)source.ReadInt32();
    }

    private static void Write(global::Fentera.Data.AdventureData obj, global::ProtoBuf.ProtoWriter dest) {
        // LevelIndex is always written; the three string lists follow as repeated fields 2, 3 and
        // 4.
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        global::ProtoBuf.ProtoWriter.WriteInt32(obj.LevelIndex, dest);
        global::System.Collections.Generic.List<string> mapLayoutSets = obj.MapLayoutSets;
        if (mapLayoutSets != null) {
            foreach (string mapLayoutSets2 in mapLayoutSets) {
                // A null string has no wire form, so it is left out.
                if (mapLayoutSets2 == null) continue;
                // Each string gets its own header; the strings are not packed.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(mapLayoutSets2, dest);
            }
        }
        global::System.Collections.Generic.List<string> lastChosenCards = obj.LastChosenCards;
        if (lastChosenCards != null) {
            foreach (string lastChosenCards2 in lastChosenCards) {
                // A null string has no wire form, so it is left out.
                if (lastChosenCards2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(lastChosenCards2, dest);
            }
        }
        global::System.Collections.Generic.List<string> cardsToRecirculate = obj.CardsToRecirculate;
        if (cardsToRecirculate != null) {
            foreach (string cardsToRecirculate2 in cardsToRecirculate) {
                // A null string has no wire form, so it is left out.
                if (cardsToRecirculate2 == null) continue;
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.String, dest);
                global::ProtoBuf.ProtoWriter.WriteString(cardsToRecirculate2, dest);
            }
        }
    }

    private static global::Fentera.Data.AdventureData Read(global::Fentera.Data.AdventureData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.AdventureData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    obj.LevelIndex = source.ReadInt32();
                    break;
                case 2:
                    // There is no sub-record for a string: each item is one length-prefixed value,
                    // read straight into the list.
                    global::System.Collections.Generic.List<string> tmpMapLayoutSets = obj.MapLayoutSets;
                    if (tmpMapLayoutSets == null) {
                        tmpMapLayoutSets = new global::System.Collections.Generic.List<string>();
                        obj.MapLayoutSets = tmpMapLayoutSets;
                    }
                    int lenMapLayoutSets = source.FieldNumber;
                    // Strings are appended after any the target list already holds, so the same
                    // list keeps its order across a merge.
                    do {tmpMapLayoutSets.Add(source.ReadString());} while (source.TryReadFieldHeader(lenMapLayoutSets));
                    break;
                case 3:
                    global::System.Collections.Generic.List<string> tmpLastChosenCards = obj.LastChosenCards;
                    if (tmpLastChosenCards == null) {
                        tmpLastChosenCards = new global::System.Collections.Generic.List<string>();
                        obj.LastChosenCards = tmpLastChosenCards;
                    }
                    int lenLastChosenCards = source.FieldNumber;
                    do {tmpLastChosenCards.Add(source.ReadString());} while (source.TryReadFieldHeader(lenLastChosenCards));
                    break;
                case 4:
                    global::System.Collections.Generic.List<string> tmpCardsToRecirculate = obj.CardsToRecirculate;
                    if (tmpCardsToRecirculate == null) {
                        tmpCardsToRecirculate = new global::System.Collections.Generic.List<string>();
                        obj.CardsToRecirculate = tmpCardsToRecirculate;
                    }
                    int lenCardsToRecirculate = source.FieldNumber;
                    do {tmpCardsToRecirculate.Add(source.ReadString());} while (source.TryReadFieldHeader(lenCardsToRecirculate));
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// A null outcome writes nothing and reads back as null.
    /// </summary>
    private static void Write(global::Fentera.Data.TrialData obj, global::ProtoBuf.ProtoWriter dest) {
        // Each outcome goes through the TrialOutcomeData overload as its own nested record.
        global::Fentera.Data.TrialOutcomeData successOutcomeData = obj.SuccessOutcomeData;
        if (successOutcomeData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(successOutcomeData, dest);
            Write(successOutcomeData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        global::Fentera.Data.TrialOutcomeData failureOutcomeData = obj.FailureOutcomeData;
        if (failureOutcomeData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(failureOutcomeData, dest);
            Write(failureOutcomeData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
    }

    private static global::Fentera.Data.TrialData Read(global::Fentera.Data.TrialData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.TrialData();
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            switch (fieldNumber) {
                case 1:
                    // The existing success outcome is passed in and merged, and the result is
                    // stored back.
                    global::Fentera.Data.TrialOutcomeData tmpSuccessOutcomeData = obj.SuccessOutcomeData;
                    global::ProtoBuf.SubItemToken subItemTokenSuccessOutcomeData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.TrialOutcomeData tmpSuccessOutcomeData2 = Read(tmpSuccessOutcomeData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenSuccessOutcomeData, source);
                    if (tmpSuccessOutcomeData2 != null) obj.SuccessOutcomeData = tmpSuccessOutcomeData2;
                    break;
                case 2:
                    // The failure outcome is merged the same way.
                    global::Fentera.Data.TrialOutcomeData tmpFailureOutcomeData = obj.FailureOutcomeData;
                    global::ProtoBuf.SubItemToken subItemTokenFailureOutcomeData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    global::Fentera.Data.TrialOutcomeData tmpFailureOutcomeData2 = Read(tmpFailureOutcomeData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenFailureOutcomeData, source);
                    if (tmpFailureOutcomeData2 != null) obj.FailureOutcomeData = tmpFailureOutcomeData2;
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        return obj;
    }

    /// <summary>
    /// SuitData writes no fields, so its record is empty.
    /// </summary>
    private static void Write(global::Fentera.Data.SuitData obj, global::ProtoBuf.ProtoWriter dest) {
    }

    /// <summary>
    /// Every field is skipped, so a SuitData always reads back at its defaults.
    /// </summary>
    private static global::Fentera.Data.SuitData Read(global::Fentera.Data.SuitData obj, global::ProtoBuf.ProtoReader source) {
        if (obj == null) obj = new global::Fentera.Data.SuitData();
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

    /// <summary>
    /// The counter and quest card modifiers are written as nested records under fields 100 and
    /// 101, so one held as a MetaModifierData reads back as its own type.
    /// </summary>
    private static void Write(global::Fentera.Data.MetaModifierData obj, global::ProtoBuf.ProtoWriter dest) {
        // Counter is tested before the quest-card type; a plain MetaModifierData matches neither
        // and writes an empty record.
        global::Fentera.Data.CounterMetaModifierData counterMetaModifierData = obj as global::Fentera.Data.CounterMetaModifierData;
        global::Fentera.Data.QuestCardMetaModifierData questCardMetaModifierData = obj as global::Fentera.Data.QuestCardMetaModifierData;
        // Field 100 pairs with case 100 in the matching Read, which builds a
        // CounterMetaModifierData from it.
        if (counterMetaModifierData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(100, global::ProtoBuf.WireType.String, dest);
            // The nested record is the same object as the one being written, so no
            // instance is passed: on a deep stack the writer's recursion check would
            // otherwise find it twice.
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
            Write(counterMetaModifierData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
        else if (questCardMetaModifierData != null) {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(101, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.SubItemToken subItemToken = global::ProtoBuf.ProtoWriter.StartSubItem(null, dest);
            Write(questCardMetaModifierData, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(subItemToken, dest);
        }
    }

    private static global::Fentera.Data.MetaModifierData Read(global::Fentera.Data.MetaModifierData obj, global::ProtoBuf.ProtoReader source) {
        int fieldNumber;
        while ((fieldNumber = source.ReadFieldHeader()) > 0) {
            // The object is made only when a field of this type itself arrives, since a
            // subtype record, which Write puts first, decides which type to make.
            if (obj == null && fieldNumber < 100) obj = new global::Fentera.Data.MetaModifierData();
            switch (fieldNumber) {
                case 100:
                    // As with the other subtype cases here, no copy is made, because the base has
                    // no fields; a plain object in obj is replaced.
                    global::Fentera.Data.CounterMetaModifierData tmpCounterMetaModifierData = obj as global::Fentera.Data.CounterMetaModifierData;
                    global::ProtoBuf.SubItemToken subItemTokenCounterMetaModifierData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    obj = Read(tmpCounterMetaModifierData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenCounterMetaModifierData, source);
                    break;
                case 101:
                    global::Fentera.Data.QuestCardMetaModifierData tmpQuestCardMetaModifierData = obj as global::Fentera.Data.QuestCardMetaModifierData;
                    global::ProtoBuf.SubItemToken subItemTokenQuestCardMetaModifierData = global::ProtoBuf.ProtoReader.StartSubItem(source);
                    obj = Read(tmpQuestCardMetaModifierData, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(subItemTokenQuestCardMetaModifierData, source);
                    break;
                default:
                    source.SkipField();
                    break;
            }
        }
        // An empty record, written for a plain modifier, becomes a plain MetaModifierData here.
        if (obj == null) obj = new global::Fentera.Data.MetaModifierData();
        return obj;
    }

    /// <summary>
    /// Writes no fields: its record under 100 inside the MetaModifierData record is empty, and that
    /// header alone names the type.
    /// </summary>
    private static void Write(global::Fentera.Data.CounterMetaModifierData obj, global::ProtoBuf.ProtoWriter dest) {
    }

    private static global::Fentera.Data.CounterMetaModifierData Read(global::Fentera.Data.CounterMetaModifierData obj, global::ProtoBuf.ProtoReader source) {
        // Every field is skipped, so the object comes back at its defaults whatever the record
        // holds.
        if (obj == null) obj = new global::Fentera.Data.CounterMetaModifierData();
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

    /// <summary>
    /// Like the counter modifier, this writes an empty record, and the type is named by field 101
    /// one level up.
    /// </summary>
    private static void Write(global::Fentera.Data.QuestCardMetaModifierData obj, global::ProtoBuf.ProtoWriter dest) {
    }

    private static global::Fentera.Data.QuestCardMetaModifierData Read(global::Fentera.Data.QuestCardMetaModifierData obj, global::ProtoBuf.ProtoReader source) {
        // Every field is skipped here too; an empty record still yields a
        // QuestCardMetaModifierData.
        if (obj == null) obj = new global::Fentera.Data.QuestCardMetaModifierData();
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
