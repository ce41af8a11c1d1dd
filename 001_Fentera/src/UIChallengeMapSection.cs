/*
 * Describes one challenge-map section: its sprite, its title and subheading strings, and the
 * challenge set it stands for. The base section counts the set's challenges to decide whether it
 * appears. Displaying it switches the manager's active set and then runs the refresh callback;
 * subclasses override these steps.
 */
using System;
using Fentera;
using UnityEngine;
using Action = System.Action;

public class UIChallengeMapSection : MonoBehaviour
{
    [SerializeField] private string                         m_displaySprite = null;
    [SerializeField] private StringLink                     m_title         = null;
    [SerializeField] private StringLink                     m_subHeading    = null;
    [SerializeField] private ChallengeManager.ChallengeSetNames     m_challengeSet;

    //--------------------------------------------------------------------------

    public string DisplaySprite
    {
        get { return m_displaySprite; }
    }

    //--------------------------------------------------------------------------

    public StringLink Title
    {
        get { return m_title; }
    }

    //--------------------------------------------------------------------------

    public StringLink Subheading
    {
        get { return m_subHeading; }
    }

    //--------------------------------------------------------------------------

    public string SetName
    {
        // The enum member's name is the set name passed to ChallengeManager.
        get { return m_challengeSet.ToString(); }
    }

    //--------------------------------------------------------------------------

    public virtual int NumChallenges
    {
        get { return ChallengeManager.Instance.NumChallenges( m_challengeSet.ToString() ); }
    }

    //--------------------------------------------------------------------------

    public virtual bool IsVisible()
    {
        // A section whose set has no challenges is hidden.
        return NumChallenges > 0;
    }

    //--------------------------------------------------------------------------

    public virtual void DisplaySection( UIChallengeNav a_challengeNav, Action a_refreshMapCallback )
    {
        // The set is switched before the callback, so the menu's refresh reads the new set from
        // ChallengeManager.
        ChallengeManager.Instance.SetChallengeSet( SetName );

        if( a_refreshMapCallback != null )
        {
            a_refreshMapCallback();
        }
    }

    //--------------------------------------------------------------------------

    public virtual void HideSection()
    {
    }

    //--------------------------------------------------------------------------
}
