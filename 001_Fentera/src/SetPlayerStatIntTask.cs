/*
 * Turns an integer stat change into a player-facing announcement. It chooses the gain or loss
 * string by sign and adds the subclass's icon and message parameters to build the result.
 */
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using UnityEngine;

using ParadoxNotion;
using ParadoxNotion.Design;

public abstract class SetPlayerStatIntTask : SetStatIntTask
{
    protected abstract Announcement.IconData GetAnnouncementIconData();

    protected abstract object[] GetAnnouncementParams(int a_diff);

#region Overridden Methods

    protected override Announcement GetAnnouncement(int a_diff)
    {
        IStringLibraryReader announcementString = null;
        // A diff of 0 takes the gain branch, so no-op changes are announced as gains.
        if (a_diff >= 0)
            announcementString = UIStrings.Instance.StatGain;
        else
            announcementString = UIStrings.Instance.StatLose;

        // Mathf.Abs strips the sign before the subclass sees it; for example, diff -4 selects
        // StatLose and passes 4.
        return new Announcement(
            announcementString,
            UIManager.StringLibrary,
            this.GetAnnouncementIconData(),
            this.GetAnnouncementParams(Mathf.Abs(a_diff)));
    }

#endregion
}
