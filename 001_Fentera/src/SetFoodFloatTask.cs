/*
 * Points the float player-stat setter at the food stat of the Player singleton. It supplies what
 * its base classes and the fortune-card system ask for: the food icon sprite, the food label for
 * message text, the Food keyword, gain or pain titles and a description. The base class calls Stat
 * and the two announcement hooks while it executes. The fortune-card methods read the configured
 * Operation and valueB to describe the effect.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using ParadoxNotion;
using ParadoxNotion.Design;


[Category("Player Stats")]
[Name("Set Food (Float)")]
public class SetFoodFloatTask : SetPlayerStatFloatTask, IKeywordOwner, IFortuneTask
{
    protected override IStat<float> Stat
    {
        // Evaluated on each access, so the task acts on whatever Player.Instance holds when it
        // executes.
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

    protected override object[] GetAnnouncementParams(float a_diff)
    {
        // a_diff arrives here as a magnitude, because SetPlayerStatFloatTask has already picked
        // the gain or loss string from its sign.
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
                // Only Gain and Pain have titles; any other FortuneType value throws instead of
                // returning a default.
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
