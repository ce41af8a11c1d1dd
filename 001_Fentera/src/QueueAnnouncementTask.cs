using System.Collections.Generic;
using NodeCanvas.Framework;
using UnityEngine;

/// <summary>
/// Base of tasks that queue announcements on the encounter tree that runs them; the tree shows
/// them with its next page. Ends at once.
/// </summary>
public abstract class QueueAnnouncementTask : ActionTask
{
    [SerializeField][HideInInspector][IncludeParseVariables] public Announcement.IconData m_iconData = new Announcement.IconData();
    [SerializeField][HideInInspector] public string m_colourSchemeKey = Announcement.DefaultColourSchemeKey;

    protected Announcement.IconData IconData
    {
        get { return m_iconData; }
    }

    protected string ColourSchemeKey
    {
        get { return string.IsNullOrEmpty(m_colourSchemeKey) ? Announcement.DefaultColourSchemeKey : m_colourSchemeKey; }
    }

    protected abstract IEnumerable<Announcement> GetAnnoucements();

    /// <summary>
    /// Announcements are queued only when the owner is an EncounterTree; other owners skip them.
    /// </summary>
    protected override void OnExecute()
    {
        EncounterTree tree = ownerSystem as EncounterTree;
        if (tree != null)
        {
            foreach (Announcement announcement in GetAnnoucements())
            {
                if (announcement != null)
                {
                    tree.QueueAnnouncement(announcement);
                }
            }
        }

        EndAction();
    }
}
