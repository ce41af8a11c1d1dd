/*
 * Describes a monster card that spawns creatures through its AI spawner. Its sting, type
 * description, suit icon, per-creature icons, creature count and creature-type mask all come from
 * the spawner's templates, with the first template treated as the primary AI. Two cards are equal
 * by subtype when their primary AIs point to the same creature.
 */
using Fentera;
using Fentera.Data;
using UnityEngine;

public class MonsterCard : SpawnerCard
{
    [SerializeField]
    private CardData m_cardData;

    [SerializeField]
    private bool m_hideSuitName;

    [SerializeField]
    [Tooltip("The category (1, 2, 3...) of monster within faction (Steel, Blight) and type (Base, Advanced, Elite) used for monster drawing logic.")]
    private int m_monsterCategory;

    #region Properties

    public override CardData CardData
    {
        get { return m_cardData; }
        protected set { m_cardData = value; }
    }

    public override CardType CardType
    {
        get { return global::CardType.Monster; }
    }

    public override IStringLibraryReader SimpleTypeDesc
    {
        get { return GlobalStrings.Instance.Monster; }
    }

    public override IStringLibraryReader CardTypeString
    {
        get { return GlobalStrings.Instance.Monster; }
    }

    public bool HideSuitName
    {
        get { return m_hideSuitName; }
    }

    public int MonsterCategory
    {
        get { return m_monsterCategory; }
    }

    protected override string Sting
    {
        get
        {
            // An explicit sting from the base class wins; otherwise one is built from the team and
            // the boss flag, e.g. an enemy boss gives "sting_enemy_boss".
            var sting = base.Sting;
            if (string.IsNullOrEmpty(sting))
            {
                switch (Team)
                {
                    case TeamType.Enemy:
                        sting = "sting_enemy";
                        break;

                    case TeamType.Player:
                        sting = "sting_friend";
                        break;
                }

                if (PrimaryAIRef.Boss)
                {
                    sting += "_boss";
                }
            }

            return sting;
        }
    }

    public override object[] DetailedTypeDescParams
    {
        get
        {
            var ai = PrimaryAIRef;
            // The first parameter names the primary creature from its AI's string library, the
            // second the generic monster label from the global library.
            return new object[] { new StringReaderParam(ai.CreatureRef.Label, ai.StringLibrary), new StringReaderParam(GlobalStrings.Instance.Monster, GlobalStringLibrary.Instance) };
        }
    }

    public CreatureType CreatureTypeMask
    {
        get
        {
            // Starts empty and ORs in each template's creature type, e.g. templates of types A and
            // B give A|B; a card with no spawner yields zero.
            var creatureType = (CreatureType)0;
         
            var aiSpawner = AISpawnerPrefab;
            if (aiSpawner)
            {
                for (var i = 0; i < aiSpawner.Templates.Length; i++)
                {
                    creatureType |= aiSpawner.Templates[i].Ref.CreatureRef.CreatureType;
                }
            }
         
            return creatureType;
        }
    }

    public string SuitIcon
    {
        get
        {
            var ai = PrimaryAIRef;
            if (ai)
            {
                var creature = ai.CreatureRef;
                if (creature)
                {
                    return creature.SuitIcon;
                }
            }

            return string.Empty;
        }
    }

    public string[] Icons
    {
        get
        {
            var ai = PrimaryAIRef;
            // Elite monsters and cards without spawner templates show no icons and return null.
            if (ai != null && ai.Class == AIClassType.Elite)
            {
                return null;
            }

            var aiSpawner = AISpawnerPrefab;

            if (!aiSpawner || aiSpawner.Templates == null)
            {
                return null;
            }

            // One slot per template, in template order; a slot stays null where the template has
            // no creature.
            var icons = new string[aiSpawner.Templates.Length];

            for (var i = 0; i < aiSpawner.Templates.Length; i++)
            {
                var creature = aiSpawner.Templates[i].Ref.CreatureRef;
                if (creature)
                {
                    icons[i] = creature.Icon;
                }
            }

            return icons;
        }
    }

    public int Count
    {
        get
        {
            var aiSpawner = AISpawnerPrefab;
            if (aiSpawner && aiSpawner.Templates != null)
            {
                // Reads the spawner's Count once templates exist; otherwise 0.
                return aiSpawner.Count;
            }

            return 0;
        }
    }

    #endregion

    #region ICard

    public override bool IsSubtypeEqual(Card a_card)
    {
        // False when the other card is not a monster or either side lacks a primary AI; otherwise
        // true only when both primary AIs reference the same creature.
        var monsterCard = a_card as MonsterCard;
        if (monsterCard == null)
        {
            return false;
        }

        var ai1 = monsterCard.PrimaryAIRef;
        if (!ai1)
        {
            return false;
        }

        var c1 = ai1.CreatureRef;
        if (!c1)
        {
            return false;
        }

        var ai2 = PrimaryAIRef;
        if (!ai2)
        {
            return false;
        }

        var c2 = ai2.CreatureRef;
        return c1 == c2;
    }

    #endregion

    public bool ContainsCreatureType(CreatureType a_creatureType)
    {
        var creatureType = CreatureTypeMask;
        // Matches when the masks share any bit, or when both the card's mask and the query are
        // zero, so a card without creatures matches a query for no type.
        return (creatureType & a_creatureType) != 0 || ((int)creatureType) == 0 && a_creatureType == 0;
    }
}
