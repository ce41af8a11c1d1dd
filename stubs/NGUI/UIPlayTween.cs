// Stand-in for NGUI's UIPlayTween: plays the tweens of a target object (and optionally its children) in a direction.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

/// <summary>
/// This stub has no trigger handling and no static current; NGUI's UIPlayTween plays on click by
/// default and sets current while onFinished runs.
/// </summary>
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public bool includeChildren;
    public bool resetOnPlay;
    public Direction playDirection = Direction.Forward;
    public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
    public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private readonly List<UITweener> m_playing = new List<UITweener>();
    private int m_playDirection;

    public void Play(bool a_forward)
    {
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        if (!target.activeInHierarchy)
        {
            if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
            {
                return;
            }
            target.SetActive(true);
        }
        int dir = (int)playDirection;
        if (!a_forward)
        {
            dir = -dir;
        }
        UITweener[] tweens = includeChildren ? target.GetComponentsInChildren<UITweener>() : target.GetComponents<UITweener>();
        m_playing.Clear();
        m_playDirection = dir;
        for (int i = 0; i < tweens.Length; ++i)
        {
            UITweener tween = tweens[i];
            if (tween.tweenGroup != tweenGroup)
            {
                continue;
            }
            if (dir == 0)
            {
                tween.Toggle();
            }
            else
            {
                if (resetOnPlay)
                {
                    tween.Play(dir > 0);
                    tween.ResetToBeginning();
                }
                tween.Play(dir > 0);
            }
            m_playing.Add(tween);
        }
        if (m_playing.Count == 0)
        {
            return;
        }
        for (int i = 0; i < m_playing.Count; ++i)
        {
            EventDelegate.Add(m_playing[i].onFinished, OnTweenFinished, true);
        }
    }

    private void OnTweenFinished()
    {
        for (int i = 0; i < m_playing.Count; ++i)
        {
            if (m_playing[i] != null && m_playing[i].enabled)
            {
                return;
            }
        }
        m_playing.Clear();
        GameObject target = tweenTarget != null ? tweenTarget : gameObject;
        if (disableWhenFinished != DisableCondition.DoNotDisable && (int)disableWhenFinished == m_playDirection)
        {
            target.SetActive(false);
        }
        EventDelegate.Execute(onFinished);
    }
}
