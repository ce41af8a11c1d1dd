/*
 * Applies the template's Operate to one part of an IModifiableIntStat, chosen by Modifiable: the
 * base value, the offset or the multiplier. OnExecute dispatches only while the stat is active and
 * otherwise calls OnSetComplete at once. Any other Modifiable value throws NotSupportedException.
 * The base path announces before writing with Set and may use a configured icon. The offset and
 * multiplier paths write first, then announce the difference in the value read back with Get.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

public abstract class SetStatModifiableIntTask : SetModifiableIntTaskTemplate
{
    protected abstract IModifiableIntStat Stat
    {
        get;
    }

    protected abstract string StatName
    {
        get;
    }

    protected abstract Announcement GetAnnouncement(int a_diff);

    [SerializeField]
    [HideInInspector]
    public BBParameter<bool> m_announce = new BBParameter<bool>(false);

    [SerializeField]
    [HideInInspector]
    [IncludeParseVariables]
    public Announcement.IconData m_announceIconData = new Announcement.IconData();

    protected SetStatModifiableIntTask()
    {
    }

    #region Overridden Methods

    public override string ValueAString
    {
        // Produces the editor label; for example, "Max Health Multiplier" for the multiplier part
        // and plain "Max Health" for Base.
        get
        {
            string valueAString = this.StatName;
            if (this.Modifiable == ModifiableType.Offset)
                valueAString += " Offset";
            else if (this.Modifiable == ModifiableType.Multiplier)
                valueAString += " Multiplier";
            return valueAString;
        }
    }

    protected override void OnExecute()
    {
        // An inactive stat leaves every part unchanged, yet OnSetComplete is still called so the
        // task completes.
        if (this.Stat.Active)
        {
            switch (this.Modifiable)
            {
                case ModifiableType.Base:
                    this.ExecuteOnBase(this.Stat, (c) => this.OnSetComplete());
                    break;
                case ModifiableType.Offset:
                    this.ExecuteOnOffset(this.Stat, (c) => this.OnSetComplete());
                    break;
                case ModifiableType.Multiplier:
                    this.ExecuteOnMultiplier(this.Stat, (c) => this.OnSetComplete());
                    break;
                default:
                    // Reached only for a Modifiable value other than Base, Offset or Multiplier.
                    throw new NotSupportedException();
            }
        }
        else
        {
            this.OnSetComplete();
        }
    }

    /// <summary>
    /// Reads with Get and writes with Set, as the plain integer task does, announcing before the
    /// write.
    /// </summary>
    public void ExecuteOnBase(IModifiableIntStat a_stat, Action<NodeCanvas.Framework.Agent> a_callback = null)
    {
        IStatModSource statModSource = null;
        IStatModSource statModSourceOverride = this.ownerSystem as IStatModSource;
        // The owner system supplies the stat-mod source only if it implements IStatModSource;
        // otherwise null is passed on.
        if (statModSourceOverride != null)
            statModSource = statModSourceOverride.StatModSource;

        int oldValue = a_stat.Get();
        int newValue = this.Operate(oldValue);

        if (this.m_announce)
        {
            EncounterTree tree = this.ownerSystem as EncounterTree;
            if (tree != null)
            {
                // Computed before Set from Operate's result; for example, 12 with a subtract of 4
                // gives 8 and a diff of -4.
                int diff = newValue - oldValue;
                Announcement announcement = this.GetAnnouncement(diff);
                // A configured icon replaces the subclass's icon only when its sprite name is set,
                // non-empty and not the default.
                if (!this.m_announceIconData.SpriteName.isNull &&
                    !this.m_announceIconData.SpriteName.isNone &&
                    !string.IsNullOrEmpty(this.m_announceIconData.SpriteName) &&
                    (string)this.m_announceIconData.SpriteName != Announcement.IconData.defaultIcon)
                    announcement.Icon = this.m_announceIconData;

                tree.QueueAnnouncement(announcement);
            }
        }

        a_stat.Set(newValue, a_callback, statModSource);
    }

    public void ExecuteOnOffset(IModifiableIntStat a_stat, Action<NodeCanvas.Framework.Agent> a_callback = null)
    {
        IStatModSource statModSource = null;
        IStatModSource statModSourceOverride = this.ownerSystem as IStatModSource;
        if (statModSourceOverride != null)
            statModSource = statModSourceOverride.StatModSource;

        // Captured before the offset changes, so the diff covers the offset's full effect on Get.
        int oldValue = a_stat.Get();

        // Operate is applied to the current offset; for example, offset 1 with an add of 2 becomes
        // 3.
        a_stat.SetOffset(this.Operate(a_stat.GetOffset()), a_callback, statModSource);

        if (this.m_announce)
        {
            EncounterTree tree = this.ownerSystem as EncounterTree;
            if (tree != null)
            {
                // Read after SetOffset, which already received the callback; the configured icon
                // is not used on this path.
                int newValue = a_stat.Get();
                int diff = newValue - oldValue;

                tree.QueueAnnouncement(this.GetAnnouncement(diff));
            }
        }
    }

    public void ExecuteOnMultiplier(IModifiableIntStat a_stat, Action<NodeCanvas.Framework.Agent> a_callback = null)
    {
        IStatModSource statModSource = null;
        IStatModSource statModSourceOverride = this.ownerSystem as IStatModSource;
        if (statModSourceOverride != null)
            statModSource = statModSourceOverride.StatModSource;

        // Read before SetMultiplier so the announced diff reflects the change in Get that the new
        // multiplier causes.
        int oldValue = a_stat.Get();

        // Operate acts on the integer multiplier itself; for example, multiplier 2 with an add of
        // 1 becomes 3.
        a_stat.SetMultiplier(this.Operate(a_stat.GetMultiplier()), a_callback, statModSource);

        if (this.m_announce)
        {
            EncounterTree tree = this.ownerSystem as EncounterTree;
            if (tree != null)
            {
                int newValue = a_stat.Get();
                // This diff is the change in the stat's Get value, not in the multiplier, and it
                // keeps its sign.
                int diff = newValue - oldValue;

                tree.QueueAnnouncement(this.GetAnnouncement(diff));
            }
        }
    }
#endregion
}
