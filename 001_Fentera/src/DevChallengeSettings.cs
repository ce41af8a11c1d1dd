/*
 * A development helper that starts a challenge directly from inspector settings. It registers
 * itself as the static Instance on Awake and is flagged not to be saved into builds. ModifyProfile
 * injects the configured ChallengeData into a profile. The CreateChallenge coroutine creates the
 * challenge card, runs a silent dungeon setup, fills stockpiles when the dungeon uses them and
 * then shows the player's hand.
 */
using System.Collections;
using System.Linq;
using Fentera.Data;
using UnityEngine;

public class DevChallengeSettings : MonoBehaviour
{
    /***********************************************************************
	* STATIC VARIABLES
	***********************************************************************/

    private static DevChallengeSettings m_instance;

    /***********************************************************************
	* EXPOSED MEMBER VARIABLES
	***********************************************************************/

    [SerializeField]
    private ChallengeCard m_challengeCardPrefab;

    [SerializeField]
    private int m_profileSlotIndex;

    [SerializeField]
    private ChallengeData m_challengeData;

    [SerializeField]
    private Challenge.DungeonType m_dungeonType;


    /***********************************************************************
	* PROPERTIES
	***********************************************************************/

    public static DevChallengeSettings Instance
    {
        get { return m_instance; }
    }

    public ChallengeData ChallengeData
    {
        get { return m_challengeData; }
        set { m_challengeData = value; }
    }

    public int ProfileSlotIndex
    {
        get { return m_profileSlotIndex; }
    }

    public Challenge.DungeonType DungeonType
    {
        get { return m_dungeonType; }
    }


    /***********************************************************************
	* UNITY METHODS
	***********************************************************************/

    private void Awake()
    {
        m_instance = this;
        // The DontSaveInBuild flag keeps this component out of player builds.
        hideFlags = HideFlags.DontSaveInBuild;
    }


    /***********************************************************************
	* MEMBER METHODS
	***********************************************************************/

    public void ModifyProfile(ProfileData a_profileData)
    {
        // Clears the profile's SaveData, then replaces any entry with the same Id, so the profile
        // holds the configured data rather than a duplicate.
        a_profileData.SaveData = null;
        var cd = a_profileData.ChallengeData.FirstOrDefault(c => c.Id == ChallengeData.Id);

        if (cd != null)
        {
            a_profileData.ChallengeData.Remove(cd);
        }

        a_profileData.ChallengeData.Add(ChallengeData);
    }

    public IEnumerator CreateChallenge()
    {
        // The card is created in the player's challenge hand, and its challenge is created before
        // the silent dungeon setup starts.
        var card = Card.Create(m_challengeCardPrefab, DeckManager.Instance.PlayerChallengeHand);

        var cc = (card as ChallengeCard);
        var challenge = cc.CreateChallenge();

        // Waits for the whole setup coroutine to finish before stockpiles are filled and the
        // silent dungeon is completed.
        yield return StartCoroutine(CardTableManager.Instance.SilentDungeonSetup(null));
        
        if (challenge.Dungeon.UseStockpiles)
        {
            CreateStockpiles();
        }
        CardTableManager.Instance.CompleteSilentDungeon();
        DeckManager.Instance.ShowPlayerHand(false, false);

    }

    private void CreateStockpiles()
    {
        var deckManager =  DeckManager.Instance;
        var cs = Player.Instance.DeckCardSet;
        // Each encounter or equipment card in the player's deck is copied into the matching
        // stockpile unless a card with its InstanceId is already in the matching deck. Other card
        // types are skipped.
        for (int i = 0; i < cs.Cards.Count; i++)
        {
            var card = cs.Cards[i];

            if (card is EncounterCard)
            {
                if (!deckManager.EncounterDeck.Cards.Any(c => c.CardData.InstanceId == card.CardData.InstanceId))
                {
                    Card.Create(card, deckManager.EncounterStockpile);
                }            
            }
            else if (card is EquipmentCard)
            {
                if (!deckManager.EquipmentDeck.Cards.Any(c => c.CardData.InstanceId == card.CardData.InstanceId))
                {
                    Card.Create(card, deckManager.EquipmentStockpile);
                }
            }
        }
    }
}
