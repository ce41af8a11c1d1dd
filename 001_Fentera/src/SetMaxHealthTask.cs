/*
 * Binds the modifiable float stat setter to the max-health stat of the Player singleton. The
 * setter can target the stat's base value, offset or multiplier. The file supplies the stat name
 * for the editor label, the max-health icon, the MaxLife text label, the MaxHealth keyword and the
 * fortune-card title and description hooks. SetPlayerStatModifiableFloatTask calls Stat and the
 * announcement hooks during execution. The fortune methods read Operation and valueB.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;


[Category("Player Stats")]
[Name("Set Max Health (Float)")]
public class SetMaxHealthTask : SetPlayerStatModifiableFloatTask, IKeywordOwner, IFortuneTask
{
    protected override IModifiableFloatStat Stat
    {
        get { return Player.Instance.MaxHealth; }
    }

    protected override string StatName
    {
        // Combined by the base ValueAString with a part suffix, for example "Max Health
        // Multiplier" when the multiplier is targeted.
        get { return "Max Health"; }
    }

    protected override Announcement.IconData GetAnnouncementIconData()
    {
        Announcement.IconData iconData = new Announcement.IconData();
        iconData.SpriteName.value = "gui_trait_max_health_icon";
        return iconData;
    }

    protected override object[] GetAnnouncementParams(float a_diff)
    {
        // a_diff arrives signed, because the modifiable base does not apply Mathf.Abs; a loss of
        // 1.5 is passed as -1.5.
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
                // Any FortuneType other than Gain or Pain throws.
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
