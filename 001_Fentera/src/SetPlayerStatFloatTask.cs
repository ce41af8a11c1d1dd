/*
 * Turns a float stat change into a player-facing announcement. It picks the gain or loss string
 * from the sign and combines it with the subclass's icon and message parameters.
 */
using NodeCanvas.Framework;
using UnityEngine;

public abstract class SetPlayerStatFloatTask : SetStatFloatTask
{
    protected abstract Announcement.IconData GetAnnouncementIconData();

    protected abstract object[] GetAnnouncementParams(float a_diff);

#region Overridden Methods

    protected override Announcement GetAnnouncement(float a_diff)
    {
        IStringLibraryReader announcementString = null;
        // Zero counts as a gain, so an operation that leaves the value unchanged still announces
        // with StatGain.
        if (a_diff >= 0)
            announcementString = UIStrings.Instance.StatGain;
        else
            announcementString = UIStrings.Instance.StatLose;

        // Only the magnitude is passed on; for example, a diff of -3.5 selects StatLose and sends
        // 3.5, so the parameters never carry the sign.
        return new Announcement(
            announcementString,
            UIManager.StringLibrary,
            this.GetAnnouncementIconData(),
            this.GetAnnouncementParams(Mathf.Abs(a_diff)));
    }

#endregion
}
