using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// A buff in the fight: the sword's ability puts a timed buff holding a barrier on the hero, the trap's strike under
    /// it takes nothing, and once it has run out the trap's strikes take their 20 again.
    /// </summary>
    public class FightBuffTests : EngineTest
    {
        /// <summary>
        /// A strike of the trap on the hero: when, the health it left, the buffs on the hero, whether the buff had run
        /// out, and how often the sword's ability had been used.
        /// </summary>
        private sealed class Strike
        {
            public float Time;
            public float Health;
            public int Buffs;
            public int Barriers;
            public bool Elapsed;
            public int Used;
        }

        [Fact]
        public void TheSwordsAbilityPutsATimedBarrierOnTheHeroThatRunsOut()
        {
            Random.InitState(2);
            var strikes = new List<Strike>();
            PlayerController hero = null;
            Controller.HitDelegate onHitBy = a_hit =>
            {
                Ability ability = hero.Inventory.Weapon.Ability;
                CombatEffectBuffTimed buff = ability.transform.Find("Effects/Buff").GetComponent<CombatEffectBuffTimed>();
                CombatEffectBuffBarrier barrier = buff.transform.Find("Effects/Barrier").GetComponent<CombatEffectBuffBarrier>();
                strikes.Add(new Strike
                {
                    Time = Time.time,
                    Health = hero.GetComponent<Destroyable>().CurrentHealth,
                    Buffs = hero.GetBuffCount(buff),
                    Barriers = hero.GetBuffCount(barrier),
                    Elapsed = hero.GetTagTime(buff.ElapseEvent) != null,
                    Used = ability.Used
                });
            };
            // The hero is met at the first damage it takes (the trap's first strike); from then on every hit on it is
            // watched, whether it takes damage or not.
            Destroyable.DamageEventDelegate onDamaged = (a_destroyable, a_damage, a_kill) =>
            {
                PlayerController controller = a_destroyable.GetComponent<PlayerController>();
                if (controller != null && hero == null)
                {
                    hero = controller;
                    hero.OnHitBy += onHitBy;
                }
            };
            Destroyable.OnDestroyableDamaged += onDamaged;
            List<string> states;
            try
            {
                states = StartGame(Campaign, 5700, Path.Combine(DataFolder, "combat.buff.input"));
            }
            finally
            {
                Destroyable.OnDestroyableDamaged -= onDamaged;
            }

            // The trap strikes every three seconds. The ability pressed while the long attack ran began nothing; the
            // press after it used the ability, whose hit put the buff and its barrier on the hero: the strike under
            // them hit the hero and took nothing. The buff ran out four seconds after it was put on, taking the barrier
            // with it, and the next strike took its 20 again.
            Assert.Equal(4, strikes.Count);
            Assert.All(strikes.Skip(1).Zip(strikes, (a_next, a_strike) => a_next.Time - a_strike.Time), a_seconds => Assert.Equal(3, Mathf.RoundToInt(a_seconds)));
            Assert.Equal(new[] { 80f, 60f, 60f, 40f }, strikes.Select(a_strike => a_strike.Health));
            Assert.Equal(new[] { 0, 0, 1, 0 }, strikes.Select(a_strike => a_strike.Buffs));
            Assert.Equal(new[] { 0, 0, 1, 0 }, strikes.Select(a_strike => a_strike.Barriers));
            Assert.Equal(new[] { false, false, false, true }, strikes.Select(a_strike => a_strike.Elapsed));
            Assert.Equal(new[] { 0, 0, 1, 1 }, strikes.Select(a_strike => a_strike.Used));

            // The enemy is killed after that and the fight won; the health the hero kept is the card game's.
            Assert.Equal(new[] { "GameState_Level_In", "GameState_Level_Play", "GameState_Level_Out", "GameState_Map" },
                states.SkipWhile(a_state => a_state != "GameState_Level_In"));
            Assert.Equal(40f, Player.Instance.Health.Get());
        }
    }
}
