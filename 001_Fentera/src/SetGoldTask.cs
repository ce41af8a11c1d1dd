/*
 * Binds the integer player-stat setter to the gold stat of the Player singleton. It provides the
 * gold icon, the gold label used in announcement text, the Gold keyword, and the fortune-card
 * title and description hooks. SetPlayerStatIntTask calls Stat and the announcement hooks during
 * execution. The fortune methods derive their text from the configured Operation and valueB.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;


[Category("Player Stats")]
[Name("Set Gold (Int)")]
public class SetGoldTask : SetPlayerStatIntTask, IKeywordOwner, IFortuneTask
{
    protected override IStat<int> Stat
    {
        // Evaluated per access, so it follows Player.Instance at the moment the task executes.
        get { return Player.Instance.Gold; }
    }

    public override string ValueAString
    {
        get { return "Gold"; }
    }

    protected override Announcement.IconData GetAnnouncementIconData()
    {
        Announcement.IconData iconData = new Announcement.IconData();
        iconData.SpriteName.value = "gui_trait_gold_icon";
        return iconData;
    }

    protected override object[] GetAnnouncementParams(int a_diff)
    {
        // Receives Mathf.Abs of the change from the base class; a gain of 5 and a loss of 5 both
        // arrive as 5.
        return new object[] { a_diff, new StringReaderParam(GlobalStrings.Instance.Gold, GlobalStringLibrary.Instance) };
    }

    public System.Collections.Generic.IEnumerable<Keyword> Keywords
    {
        get
        {
            yield return Keyword.Gold;
        }
    }

    public IStringLibraryReader GetTitle(FortuneCard.FortuneType a_type, FortuneStringLibrary a_fortuneStringLib)
    {
        switch (a_type)
        {
            case FortuneCard.FortuneType.Gain:
                return a_fortuneStringLib.GoldGain;
            case FortuneCard.FortuneType.Pain:
                return a_fortuneStringLib.GoldPain;
            default:
                // Only Gain and Pain have titles; any other FortuneType throws.
                throw new System.ArgumentOutOfRangeException("a_type", a_type, null);
        }
    }

    public IStringLibraryReader GetDescription()
    {
        return FortuneCard.GetOperationString(this.Operation, this.valueB.value);
    }

    public object[] GetDescriptionParams(StringLibrary a_stringLib)
    {
        return FortuneCard.GetDescriptionParams(this.Operation, this.valueB.value, this.GetTypeDescription(), a_stringLib);
    }

    public IStringLibraryReader GetTypeDescription()
    {
        return GlobalStrings.Instance.Gold;
    }
}
