// Stand-in for NGUI's UIRect: the base of widgets and panels, with alpha and edge anchors as plain state.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        [NonSerialized] public UIRect rect;

        public AnchorPoint()
        {
        }

        public AnchorPoint(float a_relative)
        {
            relative = a_relative;
        }

        public void Set(float a_relative, float a_absolute)
        {
            relative = a_relative;
            absolute = Mathf.FloorToInt(a_absolute + 0.5f);
        }

        public void Set(Transform a_target, float a_relative, float a_absolute)
        {
            target = a_target;
            rect = a_target != null ? a_target.GetComponent<UIRect>() : null;
            Set(a_relative, a_absolute);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    public bool InPool { get; set; }

    public bool isAnchored
    {
        get { return IsSet(leftAnchor) || IsSet(rightAnchor) || IsSet(bottomAnchor) || IsSet(topAnchor); }
    }

    protected static bool IsSet(AnchorPoint a_anchor)
    {
        return a_anchor != null && a_anchor.target != null;
    }

    public virtual float finalAlpha
    {
        get
        {
            UIPanel parentPanel = FindParentPanel();
            return parentPanel != null ? alpha * parentPanel.finalAlpha : alpha;
        }
    }

    protected UIPanel FindParentPanel()
    {
        Transform t = this is UIPanel ? transform.parent : transform;
        return t != null ? t.GetComponentInParent<UIPanel>() : null;
    }

    public virtual void UpdateAnchors()
    {
        if (isAnchored)
        {
            OnAnchor();
        }
    }

    public void ResetAndUpdateAnchors()
    {
        ClearAnchorCache();
        UpdateAnchors();
    }

    public void ClearAnchorCache()
    {
        ClearAnchor(leftAnchor);
        ClearAnchor(rightAnchor);
        ClearAnchor(bottomAnchor);
        ClearAnchor(topAnchor);
    }

    private static void ClearAnchor(AnchorPoint a_anchor)
    {
        if (a_anchor != null)
        {
            a_anchor.rect = a_anchor.target != null ? a_anchor.target.GetComponent<UIRect>() : null;
        }
    }

    /// <summary>
    /// OnAnchor does nothing by default in this stub, so a rect's edges follow no anchor unless a
    /// subclass overrides it; in NGUI it is abstract and each rect sets its own edges.
    /// </summary>
    protected virtual void OnAnchor()
    {
    }
}
