/*
 * Scales a target transform toward a hover or unhover size whenever the required UISelectable
 * reports a hover change. It either tweens with the Go library or snaps immediately. Awake
 * subscribes to hover events and snaps to the unhovered scale. Each new tween destroys the
 * previous one, so two tweens never drive the scale at once.
 */
using System;

using UnityEngine;

[RequireComponent(typeof(UISelectable))]
public class UISelectionScale : MonoBehaviour
{
    [Serializable]
    public class TweenData
    {
        public Vector3 To = Vector3.one;
        public float Duration = 0.1f;
        public GoEaseType EaseType = GoEaseType.QuintInOut;
    }

    [SerializeField]
    private Transform m_target = null;
    [SerializeField]
    private TweenData m_hover = new TweenData();
    [SerializeField]
    private TweenData m_unhover = new TweenData();

    private GoTween m_tween = null;

    void Awake()
    {
        var selectable = GetComponent<UISelectable>();
        selectable.OnHoverEvent += OnHovered;
        Snap(false);
    }

    private void OnHovered(UISelectable a_selectable, bool a_hovered)
    {
        var tweenData = a_hovered ? m_hover : m_unhover;

        // A duration of zero or less skips tweening and sets the scale directly.
        if (tweenData.Duration > 0f)
        {
            if (m_tween != null)
            {
                m_tween.destroy();
            }
            m_tween = Go.to(m_target, tweenData.Duration, new GoTweenConfig().scale(tweenData.To, false).setEaseType(tweenData.EaseType));
        }
        else
        {
            Snap(a_hovered);
        }
    }

    private void Snap(bool a_hovered)
    {
        // Stops any running tween so it cannot overwrite the snapped scale on later frames.
        if (m_tween != null)
        {
            m_tween.destroy();
        }

        if (a_hovered)
        {
            m_target.transform.localScale = m_hover.To;
        }
        else
        {
            m_target.transform.localScale = m_unhover.To;
        }
    }
}
