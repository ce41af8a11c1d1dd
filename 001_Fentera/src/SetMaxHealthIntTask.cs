/*
 * Binds the modifiable integer stat setter to the max-health stat of the Player singleton. The
 * setter can target the stat's base value, offset or multiplier. The file supplies the stat name
 * used in the editor label, the max-health icon, the MaxLife text label, the MaxHealth keyword and
 * the fortune-card title and description hooks. SetPlayerStatModifiableIntTask calls Stat and the
 * announcement hooks while executing. The fortune methods read Operation and valueB.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;


[Category("Player Stats")]
[Name("Set Max Health (Int)")]
public class SetMaxHealthIntTask : SetPlayerStatModifiableIntTask, IKeywordOwner, IFortuneTask
{
    protected override IModifiableIntStat Stat
    {
        get { return Player.Instance.MaxHealth; }
    }

    protected override string StatName
    {
        // SetStatModifiableIntTask.ValueAString appends " Offset" or " Multiplier" to this when
        // those parts are targeted, giving for example "Max Health Offset".
        get { return "Max Health"; }
    }

    protected override Announcement.IconData GetAnnouncementIconData()
    {
        Announcement.IconData iconData = new Announcement.IconData();
        iconData.SpriteName.value = "gui_trait_max_health_icon";
        return iconData;
    }

    protected override object[] GetAnnouncementParams(int a_diff)
    {
        // Unlike the plain stat tasks, a_diff keeps its sign here because the modifiable base
        // passes it through unchanged; a drop of 2 arrives as -2 beside the loss string.
        return new object[] { a_diff, new StringReaderParam(GlobalStrings.Instance.MaxLife, GlobalStringLibrary.Instance) };
    }

    public System.Collections.Generic.IEnumerable<Keyword> Keywords
    {
        get
        {
            yield return Keyword.MaxHealth;
        }
    }

    public IStringLibraryReader GetTitle(FortuneCard.FortuneType a_type, FortuneStringLibrary a_fortuneStringLib)
    {
        switch (a_type)
        {
            case FortuneCard.FortuneType.Gain:
                return a_fortuneStringLib.MaxHealthGain;
            case FortuneCard.FortuneType.Pain:
                return a_fortuneStringLib.MaxHealthPain;
            default:
                // Only Gain and Pain have titles; other FortuneType values throw.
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
        return GlobalStrings.Instance.MaxLife;
    }
}
