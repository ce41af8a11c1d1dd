/*
 * Passes when the player's companion card is among the encounter's combat spawner cards and there
 * are at least two enemy-team monster cards that are not all valid. A valid enemy is one of
 * Brimstone rarity, one with a goal spawner prefab, or one with an Elite or boss template.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion.Design;

[Category("Bespoke")]
[Name("Heroic Sacrifice")]
public class ConditionTaskHeroicSacrifice : ConditionTask
{
    protected override bool OnCheck ()
    {
        var encouterCards = Encounter.CombatSpawnerCards.ToList();

        if (!encouterCards.ContainsRef(Player.Instance.CompanionCard))
        {
            return false;
        }

        int enemyCards = 0;
        int validEnemyCards = 0;

        for (int i = 0; i < encouterCards.Count; ++i)
        {
            var monsterCard = encouterCards[i] as MonsterCard;
            if(monsterCard == null)
            {
                continue;
            }

            if(monsterCard.Team != TeamType.Enemy)
            {
                continue;
            }

            // The else-if chain counts each enemy as valid at most once, so validEnemyCards never
            // exceeds enemyCards.
            if(monsterCard.Rarity == CardRarity.Brimstone)
            {
                validEnemyCards++;
            }
            else if(monsterCard.AISpawnerPrefab is AISpawnerGoal)
            {
                validEnemyCards++;
            }
            else if(monsterCard.AISpawnerPrefab.Templates.Any(t => t.Ref.Class == AIClassType.Elite || t.Ref.Boss))
            {
                validEnemyCards++;
            }

            enemyCards++;
        }

        // Fewer than two enemy-team monsters fails, whatever their validity.
        if (enemyCards < 2)
        {
            return false;
        }

        // Fails only when every enemy is valid: 3 enemies with 2 valid pass, 2 enemies with 2
        // valid fail.
        if (enemyCards <= validEnemyCards)
        {
            return false;
        }

        return true;
    }
}
