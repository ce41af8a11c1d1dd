/*
 * Binds the integer player-stat setter to the food stat of the Player singleton. It provides the
 * food icon, the food label for announcement text, the Food keyword and the fortune-card title and
 * description hooks. SetPlayerStatIntTask calls Stat and the announcement hooks during execution.
 * The fortune methods build their text from the configured Operation and valueB.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;


[Category("Player Stats")]
[Name("Set Food (Int)")]
public class SetFoodTask : SetPlayerStatIntTask, IKeywordOwner, IFortuneTask
{
    protected override IStat<int> Stat
    {
        // Looked up on every access, so the stat used is the one on the current Player.Instance at
        // execution time.
        get { return Player.Instance.Food; }
    }

    public override string ValueAString
    {
        get { return "Food"; }
    }

    protected override Announcement.IconData GetAnnouncementIconData()
    {
        Announcement.IconData iconData = new Announcement.IconData();
        iconData.SpriteName.value = "gui_trait_food_icon";
        return iconData;
    }

    protected override object[] GetAnnouncementParams(int a_diff)
    {
        // The base class passes Mathf.Abs of the change; for example, a loss of 3 arrives here as
        // 3 alongside the loss string.
        return new object[] { a_diff, new StringReaderParam(GlobalStrings.Instance.Food, GlobalStringLibrary.Instance) };
    }

    public System.Collections.Generic.IEnumerable<Keyword> Keywords
    {
        get
        {
            yield return Keyword.Food;
        }
    }

    public IStringLibraryReader GetTitle(FortuneCard.FortuneType a_type, FortuneStringLibrary a_fortuneStringLib)
    {
        switch (a_type)
        {
            case FortuneCard.FortuneType.Gain:
                return a_fortuneStringLib.FoodGain;
            case FortuneCard.FortuneType.Pain:
                return a_fortuneStringLib.FoodPain;
            default:
                // Any FortuneType other than Gain or Pain has no title and throws.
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
        return GlobalStrings.Instance.Food;
    }
}
