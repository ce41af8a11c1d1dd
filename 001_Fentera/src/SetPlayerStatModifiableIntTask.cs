/*
 * Builds announcements for changes to a modifiable integer stat. The gain or loss string comes
 * from an overridable reader and is combined with the subclass's icon and message parameters.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

public abstract class SetPlayerStatModifiableIntTask : SetStatModifiableIntTask
{
    protected abstract Announcement.IconData GetAnnouncementIconData();

    protected abstract object[] GetAnnouncementParams(int a_diff);

#region Overridden Methods

    /// <summary>
    /// Virtual so subclasses can swap the strings; a diff of 0 returns StatGain.
    /// </summary>
    protected virtual IStringLibraryReader GetAnnouncementReader(int a_diff)
    {
        if (a_diff >= 0)
            return UIStrings.Instance.StatGain;
        else
            return UIStrings.Instance.StatLose;
    }

    protected override Announcement GetAnnouncement(int a_diff)
    {
        // The diff is passed on with its sign, so subclasses receive -3 for a loss of 3 rather
        // than a magnitude.
        return new Announcement(
            this.GetAnnouncementReader(a_diff),
            UIManager.StringLibrary,
            this.GetAnnouncementIconData(),
            this.GetAnnouncementParams(a_diff));
    }

#endregion
}
