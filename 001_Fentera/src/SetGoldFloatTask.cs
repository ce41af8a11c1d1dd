/*
 * Binds the float player-stat setter to the gold stat of the Player singleton. It supplies the
 * gold icon, the gold label for announcement text, the Gold keyword and the fortune-card title and
 * description hooks. The base class calls Stat and the announcement hooks when the task runs. The
 * fortune methods describe the effect from the configured Operation and valueB.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;


[Category("Player Stats")]
[Name("Set Gold (Float)")]
public class SetGoldFloatTask : SetPlayerStatFloatTask, IKeywordOwner, IFortuneTask
{
    protected override IStat<float> Stat
    {
        // Re-read on every access, so the task always acts on the current Player.Instance rather
        // than one captured earlier.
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

    protected override object[] GetAnnouncementParams(float a_diff)
    {
        // The diff is already a magnitude; direction is expressed by the gain or loss string
        // chosen in SetPlayerStatFloatTask.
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
                // Only Gain and Pain map to titles; other FortuneType values throw.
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
