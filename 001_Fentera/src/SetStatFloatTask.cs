/*
 * Applies the template's Operate to an IStat<float> and can queue an announcement of the change on
 * the owning encounter tree. OnExecute runs ExecuteOn only while the stat is active; otherwise it
 * completes straight away. ExecuteOn reads the old value, computes the new one, and queues any
 * announcement before writing. It then hands the new value, the completion callback and the
 * owner's stat-mod source to the stat's Set.
 */
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion;
using ParadoxNotion.Design;
using System;
using UnityEngine;

public abstract class SetStatFloatTask : SetFloatTaskTemplate
{
    protected abstract IStat<float> Stat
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
    
    protected SetStatFloatTask()
    {
    }

    protected override  void OnExecute()
    {
        // An inactive stat is neither read nor written, but OnSetComplete is still called so the
        // task reaches completion.
        if (this.Stat.Active)
            this.ExecuteOn(this.Stat, (c) => this.OnSetComplete());
        else
            this.OnSetComplete();
    }

    public void ExecuteOn(IStat<float> a_stat, Action<NodeCanvas.Framework.Agent> a_callback = null)
    {
        IStatModSource statModSource = null;
        // When the owner system implements IStatModSource, its StatModSource goes to Set;
        // otherwise null is passed.
        IStatModSource statModSourceOverride = this.ownerSystem as IStatModSource;
        if (statModSourceOverride != null)
            statModSource = statModSourceOverride.StatModSource;

        float oldValue = a_stat.Get();
        float newValue = this.Operate(oldValue);

        if (this.m_announce)
        {
            EncounterTree tree = this.ownerSystem as EncounterTree;
            if (tree != null)
            {
                // Computed from Operate's result before Set runs; for example, old value 10 with
                // an add of 5 gives a diff of 5.
                float diff = newValue - oldValue;
                Announcement announcement = this.GetAnnouncement(diff);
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
}
