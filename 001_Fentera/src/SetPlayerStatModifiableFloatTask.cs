/*
 * Builds announcements for changes to a modifiable float stat. The gain or loss string comes from
 * an overridable reader, combined with the subclass's icon and message parameters.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

public abstract class SetPlayerStatModifiableFloatTask : SetStatModifiableFloatTask
{
    protected abstract Announcement.IconData GetAnnouncementIconData();

    protected abstract object[] GetAnnouncementParams(float a_diff);

    #region Overridden Methods

    /// <summary>
    /// Virtual so a subclass can choose other strings; as written, zero falls on the gain side.
    /// </summary>
    protected virtual IStringLibraryReader GetAnnouncementReader(float a_diff)
    {
        if (a_diff >= 0)
            return UIStrings.Instance.StatGain;
        else
            return UIStrings.Instance.StatLose;
    }

    protected override Announcement GetAnnouncement(float a_diff)
    {
        // The signed diff goes to GetAnnouncementParams unchanged, unlike SetPlayerStatFloatTask;
        // a drop of 2 arrives as -2 beside the loss string.
        return new Announcement(
            this.GetAnnouncementReader(a_diff),
            UIManager.StringLibrary,
            this.GetAnnouncementIconData(),
            this.GetAnnouncementParams(a_diff));
    }

    #endregion Overridden Methods
}
