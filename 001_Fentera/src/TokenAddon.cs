/*
 * Gives a token owner's token to the player, either straight through TokenManager or as a pending
 * bet in the bowl. HasBeenAdded checks the profile's token owner ids and then the saved player
 * data, and AddToProfile picks its route from the save state and the active game state. With no
 * token owner assigned, the addon yields no cards, is never reported as added and adds nothing.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Addon extension for the ability to add tokens to the profile and game
/// </summary>
public class TokenAddon : Addon {

    public TokenOwner TokenOwner { get { return m_tokenOwner; } }

    [SerializeField]
    TokenOwner m_tokenOwner;

    public override IEnumerable<Card> StartingCards
    {
        get
        {
            if(m_tokenOwner != null)
            {
                // The starting cards are the cards that the owner's rewards add.
                foreach(CardRewards.Entry entry in m_tokenOwner.GetRewardAddCards())
                {
                    yield return entry.Card;
                }
            }
        }
    }
    
    public override bool HasBeenAdded(Fentera.Data.ProfileData a_data)
    {
        if(m_tokenOwner != null)
        {
            if(a_data.TokenOwners.Contains(m_tokenOwner.Id))
            {
                return true;
            }

            // The saved player data is checked only when the profile's own id list has no match.
            if(a_data.SaveData != null && a_data.SaveData.PlayerData != null)
            {
                return a_data.SaveData.PlayerData.TokenOwnerData.Any((c) => c.Id == m_tokenOwner.Id);
            }
        }

        

        return false;
    }
    
    public override bool AddToProfile(Fentera.Data.ProfileData a_data)
    {
        if (m_tokenOwner != null && HasMetRequirements(a_data))
        {
            // With a save, add the token directly after a game, otherwise add it to the bowl
            if(a_data.SaveData != null)
            {
                // With a save, the token is given directly only in the post-game state; any other
                // state sends it to the bowl.
                if(Game.Instance.ActiveGameState is GameState_Post)
                { //if this is post... just add the token
                    TokenManager.Instance.AddAddonToken(m_tokenOwner);
                }
                else
                {
                    AddToBowl();
                }
            }
            else if(GameState_Start.IsFirstRun(a_data))
            {
                AddToBowl();
            }
            else
            {
                TokenManager.Instance.AddAddonToken(m_tokenOwner);
            }
            // Every route returns true once requirements are met, so ApplyNewAddons counts the
            // add.
            return true;
        }

        return false;
    }

    void AddToBowl()
    {
        if(m_tokenOwner != null)
        {
            // The instance has to be built before TokenInstance is read. The token is then queued
            // as pending, given a node index from GetNodeIndex(-1), and inserted as a bet.
            m_tokenOwner.BuildTokenInstance();

            Token added = m_tokenOwner.TokenInstance;
            TokenManager.Instance.Pending.Add(added);
            added.BoneIndex = TokenManager.Instance.GetNodeIndex(-1);
            TokenManager.Instance.InsertBet(added);
        }
    }
}
