/*
 * Binds the integer player-stat setter to the health stat of the Player singleton and labels its
 * messages with the Life string. It provides the health icon, the announcement parameters, an
 * optional Health keyword and the fortune-card title and description hooks. SetPlayerStatIntTask
 * calls Stat and the announcement hooks when the task runs. The fortune methods read Operation and
 * valueB to describe the effect.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;


[Category("Player Stats")]
[Name("Set Health (Int)")]
public class SetHealthIntTask : SetPlayerStatIntTask, IKeywordOwner, IFortuneTask
{
    [SerializeField]
    [Name("Suppress Keyword")]
    public bool m_suppressKeyword;

    protected override IStat<int> Stat
    {
        // Evaluated per access against the current Player.Instance.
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

    protected override object[] GetAnnouncementParams(int a_diff)
    {
        // Uses the Life string, the same one GetTypeDescription returns, so announcement text and
        // fortune descriptions share a label. a_diff is already a magnitude.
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
        return GlobalStrings.Instance.Life;
    }
}
