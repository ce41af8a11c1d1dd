/*
 * Applies the template's Operate to one of three parts of an IModifiableFloatStat, chosen by
 * Modifiable: the base value, the offset or the multiplier. OnExecute dispatches to the matching
 * method only while the stat is active and otherwise calls OnSetComplete directly. An unhandled
 * Modifiable value throws NotSupportedException. The base path mirrors the plain stat task and
 * announces before Set. The offset and multiplier paths write first, then announce the change in
 * the value read back with Get.
 */
using System;
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion.Design;
using UnityEngine;

public abstract class SetStatModifiableFloatTask : SetModifiableFloatTaskTemplate
{
    protected abstract IModifiableFloatStat Stat
    {
        get;
    }

    protected abstract string StatName
    {
        get;
    }

    protected abstract Announcement GetAnnouncement(float a_diff);

    [SerializeField]
    [HideInInspector]
    public BBParameter<bool> m_announce = new BBParameter<bool>(false);

    [SerializeField]
    [HideInInspector]
    [IncludeParseVariables]
    public Announcement.IconData m_announceIconData = new Announcement.IconData();
    
    protected SetStatModifiableFloatTask()
    {
    }

    #region Overridden Methods

    public override string ValueAString
    {
        // Base adds no suffix, so a task on the offset shows for example "Max Health Offset" while
        // a base task shows just "Max Health".
        get
        {
            string valueAString = this.StatName;
            if(this.Modifiable == ModifiableType.Offset)
                valueAString += " Offset";
            else if(this.Modifiable == ModifiableType.Multiplier)
                valueAString += " Multiplier";
            return valueAString;
        }
    } 

    protected override void OnExecute()
    {
        // When the stat is inactive no part is touched, but OnSetComplete still runs.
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
                    // Reached only for a Modifiable value outside Base, Offset and Multiplier.
                    throw new NotSupportedException();
            }
        }
        else
        {
            this.OnSetComplete();
        }
    }

    /// <summary>
    /// Reads with Get and writes with Set, the same pair the plain stat task uses, and announces
    /// before writing.
    /// </summary>
    public void ExecuteOnBase(IModifiableFloatStat a_stat, Action<NodeCanvas.Framework.Agent> a_callback = null)
    {
        IStatModSource statModSource = null;
        IStatModSource statModSourceOverride = this.ownerSystem as IStatModSource;
        // The stat-mod source comes from the owner system only when it implements IStatModSource;
        // otherwise Set receives null.
        if (statModSourceOverride != null)
            statModSource = statModSourceOverride.StatModSource;

        float oldValue = a_stat.Get();
        float newValue = this.Operate(oldValue);

        if (this.m_announce)
        {
            EncounterTree tree = this.ownerSystem as EncounterTree;
            if (tree != null)
            {
                // Taken from Operate's result before Set; for example, 20 with a multiply by 1.5
                // gives 30 and a diff of 10.
                float diff = newValue - oldValue;
                Announcement announcement = this.GetAnnouncement(diff);
                // The configured icon overrides only when its sprite name is set, non-empty and
                // not the default icon.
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

    public void ExecuteOnOffset(IModifiableFloatStat a_stat, Action<NodeCanvas.Framework.Agent> a_callback = null)
    {
        IStatModSource statModSource = null;
        IStatModSource statModSourceOverride = this.ownerSystem as IStatModSource;
        if (statModSourceOverride != null)
            statModSource = statModSourceOverride.StatModSource;

        // Captured before SetOffset so the announced diff spans the full effect of the new offset
        // on Get.
        float oldValue = a_stat.Get();

        // Operate runs on the current offset, not on the stat's value; for example, offset 2 with
        // an add of 3 becomes 5.
        a_stat.SetOffset(this.Operate(a_stat.GetOffset()), a_callback, statModSource);

        if (this.m_announce)
        {
            EncounterTree tree = this.ownerSystem as EncounterTree;
            if (tree != null)
            {
                // Read after SetOffset; if SetOffset invokes the callback synchronously,
                // OnSetComplete has already run before the announcement is queued.
                float newValue = a_stat.Get();
                float diff = newValue - oldValue;

                tree.QueueAnnouncement(this.GetAnnouncement(diff));
            }
        }
    }

    public void ExecuteOnMultiplier(IModifiableFloatStat a_stat, Action<NodeCanvas.Framework.Agent> a_callback = null)
    {
        IStatModSource statModSource = null;
        IStatModSource statModSourceOverride = this.ownerSystem as IStatModSource;
        if (statModSourceOverride != null)
            statModSource = statModSourceOverride.StatModSource;

        // Read before SetMultiplier so the diff measures the change in Get that the new multiplier
        // causes.
        float oldValue = a_stat.Get();

        // Operate acts on the multiplier itself; for example, multiplier 1.5 with a multiply by 2
        // becomes 3.
        a_stat.SetMultiplier(this.Operate(a_stat.GetMultiplier()), a_callback, statModSource);

        if (this.m_announce)
        {
            EncounterTree tree = this.ownerSystem as EncounterTree;
            if (tree != null)
            {
                float newValue = a_stat.Get();
                // The announced diff is the change in Get, not in the multiplier, and no icon
                // override is applied here.
                float diff = newValue - oldValue;

                tree.QueueAnnouncement(this.GetAnnouncement(diff));
            }
        }
    }
    #endregion
}
