/*
 * Swaps the music to a set MusicSet through MusicManager after a delay when its menu is shown;
 * hiding changes nothing. Show starts a countdown of the passed delay plus ShowDelay from
 * Game.RealTime, and Update lowers it by the time since the previous frame, replacing the music
 * once it reaches zero.
 */
using System;
using UnityEngine;

public class TransitionMusic : IMenuTween
{
    [SerializeField] private MusicSet m_musicSet;
    [SerializeField] private float m_showDelay;

    private float m_timer;
    /// <summary>
    /// -1 marks that no music replacement is pending.
    /// </summary>
    private float m_time = -1.0f;

    public override float ShowDelay
    {
        get { return m_showDelay; }
        set { m_showDelay = value; }
    }

    public override float HideDelay
    {
        get { return 0.0f; }
        set { }
    }

    public override float Show(float a_delay)
    {
        m_time = Game.RealTime;
        m_timer = a_delay + ShowDelay;
        return m_timer;
    }

    public override float Hide()
    {
        return 0.0f;
    }

    public override void SnapShow()
    {

    }

    public override void SnapHide()
    {

    }

    public override GoTween currentTween
    {
        get { return null; }
    }

    void Update()
    {
        if (m_time > -1.0f)
        {
            float delta = Game.RealTime - m_time;
            m_timer -= delta;
            m_time = Game.RealTime;
            if (m_timer <= 0.0f)
            {
                MusicManager.Instance.Replace(m_musicSet);
                m_time = -1.0f;
            }
        }
    }
}
