/*
 * Shows the player's food as an integer stat card, with combat-aware gain and use effects and the
 * food floating-text category. It reacts to the player's starve event with a starve effect and a
 * jump animation.
 */
using Fentera;

public class FoodStatCard : IntStatCard
{
    public override IStat<int> Stat
    {
        get { return Player.Instance.Food; }
    }

    // Methods

    public override void InitStat()
    {
        base.InitStat();

        // Subscribes only when a player exists; OnDestroy removes the same handler so a destroyed
        // card is not called back.
        if (Player.Instance != null)
        {
            Player.Instance.OnStarve += OnStarve;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (Player.Instance != null)
        {
            Player.Instance.OnStarve -= OnStarve;
        }
    }

    protected override string GetGainEffect(int a_diff)
    {
        return CombatEncounter.Instance != null ? "food_gain_combat" : "food_gain";
    }

    protected override string GetLoseEffect(int a_diff)
    {
        return CombatEncounter.Instance != null ? "food_use_combat" : "food_use";
    }

    protected override Change GetChange(int a_diff)
    {
        var change = base.GetChange(a_diff);

        if (change != null)
        {
            change.Category = FloatingText.Category.FoodStat;
        }

        return change;
    }

    private void OnStarve()
    {
        // Skipped while the card has no template to animate.
        if (CardTemplate)
        {
            TriggerEffect("starve");
            CardTemplate.TriggerAnimation(CardTemplate.Animation.Jump);
        }
    }
}
