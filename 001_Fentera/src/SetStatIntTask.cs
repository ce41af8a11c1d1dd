/*
 * Applies the template's Operate to an IStat<int> and can announce the change on the owning
 * encounter tree. OnExecute calls ExecuteOn only while the stat is active and otherwise completes
 * immediately. ExecuteOn reads, computes and optionally queues the announcement, then writes with
 * Set. It passes along the completion callback and any stat-mod source from the owner system.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using System;
using UnityEngine;

public abstract class SetStatIntTask : SetIntTaskTemplate
{
    protected abstract IStat<int> Stat
    {
        get;
    }

    protected abstract Announcement GetAnnouncement(int a_diff);

    [SerializeField]
    [HideInInspector]
    public BBParameter<bool> m_announce = new BBParameter<bool>(true);

    [SerializeField]
    [HideInInspector]
    [IncludeParseVariables]
    public Announcement.IconData m_announceIconData = new Announcement.IconData();

    protected SetStatIntTask()
    {
    }

    protected override void OnExecute()
    {
        // With an inactive stat nothing is changed, yet OnSetComplete still runs so the task
        // finishes.
        if (this.Stat.Active)
            this.ExecuteOn(this.Stat, (c) => this.OnSetComplete());
        else
            this.OnSetComplete();
    }

    public void ExecuteOn(IStat<int> a_stat, Action<NodeCanvas.Framework.Agent> a_callback = null)
    {
        IStatModSource statModSource = null;
        IStatModSource statModSourceOverride = this.ownerSystem as IStatModSource;
        // An owner implementing IStatModSource supplies the source recorded with the change; any
        // other owner leaves it null.
        if (statModSourceOverride != null)
            statModSource = statModSourceOverride.StatModSource;

        int oldValue = a_stat.Get();
        int newValue = this.Operate(oldValue);

        if (this.m_announce)
        {
            EncounterTree tree = this.ownerSystem as EncounterTree;
            if (tree != null)
            {
                // Taken before Set; for example, old 7 with a subtract of 10 gives -3, which the
                // subclass receives as a loss.
                int diff = newValue - oldValue;
                Announcement announcement = this.GetAnnouncement(diff);
                if (!this.m_announceIconData.SpriteName.isNull &&
                    !this.m_announceIconData.SpriteName.isNone &&
                    !string.IsNullOrEmpty(this.m_announceIconData.SpriteName) &&
                    (string)this.m_announceIconData.SpriteName != Announcement.IconData.defaultIcon)
                    announcement.Icon = this.m_announceIconData;

                // Queued before the stat is written, so the announcement is in place before Set
                // runs or calls back.
                tree.QueueAnnouncement(announcement);
            }
        }

        a_stat.Set(newValue, a_callback, statModSource);
    }
}
