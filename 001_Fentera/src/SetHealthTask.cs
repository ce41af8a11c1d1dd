/*
 * Binds the float player-stat setter to the health stat of the Player singleton and labels its
 * messages with the Life string. It supplies the health icon, the announcement parameters, an
 * optional Health keyword, and the fortune-card title and description hooks. The base class calls
 * Stat and the announcement hooks during execution. The fortune methods build their text from the
 * configured Operation and valueB.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;


[Category("Player Stats")]
[Name("Set Health (Float)")]
public class SetHealthTask : SetPlayerStatFloatTask, IKeywordOwner, IFortuneTask
{
    [SerializeField]
    [Name("Suppress Keyword")]
    public bool m_suppressKeyword;

    protected override IStat<float> Stat
    {
        // Re-read each time, so the task acts on the Player.Instance current at execution.
        get { return Player.Instance.Health; }
    }

    public override string ValueAString
    {
        get { return "Health"; }
    }

    protected override Announcement.IconData GetAnnouncementIconData()
    {
        Announcement.IconData iconData = new Announcement.IconData();
        iconData.SpriteName.value = "gui_trait_health_icon";
        return iconData;
    }

    protected override object[] GetAnnouncementParams(float a_diff)
    {
        // Labelled with Life, matching GetTypeDescription. a_diff comes in as an absolute value
        // because the base class applies Mathf.Abs.
        return new object[] { a_diff, new StringReaderParam(GlobalStrings.Instance.Life, GlobalStringLibrary.Instance) };
    }

    public System.Collections.Generic.IEnumerable<Keyword> Keywords
    {
        get
        {
            if (!m_suppressKeyword)
                yield return Keyword.Health;
        }
    }

    public IStringLibraryReader GetTitle(FortuneCard.FortuneType a_type, FortuneStringLibrary a_fortuneStringLib)
    {
        switch (a_type)
        {
            case FortuneCard.FortuneType.Gain:
                return a_fortuneStringLib.HealthGain;
            case FortuneCard.FortuneType.Pain:
                return a_fortuneStringLib.HealthPain;
            default:
                // Any FortuneType besides Gain and Pain throws.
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
        return GlobalStrings.Instance.Life;
    }
}
