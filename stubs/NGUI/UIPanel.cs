// Stand-in for NGUI's UIPanel: alpha, depth and clipping kept as state; draw calls are bookkeeping only.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] private float m_alpha = 1f;
    [SerializeField] private int m_depth;
    [SerializeField] private UIDrawCall.Clipping m_clipping = UIDrawCall.Clipping.None;
    [SerializeField] private Vector4 m_clipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] private Vector2 m_clipSoftness = new Vector2(4f, 4f);
    [SerializeField] private Vector2 m_clipOffset = Vector2.zero;

    public int startingRenderQueue = 3000;

    private readonly List<UIDrawCall> m_drawCalls = new List<UIDrawCall>();

    public override float alpha
    {
        get { return m_alpha; }
        // The alpha is only clamped in this stub; NGUI's UIPanel also marks its widgets for a
        // rebuild when alpha changes.
        set { m_alpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return m_depth; }
        set { m_depth = value; }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return m_clipping; }
        set { m_clipping = value; }
    }

    public Vector4 baseClipRegion
    {
        get { return m_clipRange; }
        set { m_clipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return m_clipOffset; }
        set { m_clipOffset = value; }
    }

    public Vector2 clipSoftness
    {
        get { return m_clipSoftness; }
        set { m_clipSoftness = value; }
    }

    public Vector4 finalClipRegion
    {
        // The stored clip size is returned even when clipping is off; NGUI's UIPanel uses its view
        // size in that case.
        get { return new Vector4(m_clipRange.x + m_clipOffset.x, m_clipRange.y + m_clipOffset.y, m_clipRange.z, m_clipRange.w); }
    }

    public List<UIWidget> widgets
    {
        get
        {
            List<UIWidget> result = new List<UIWidget>();
            UIWidget[] all = GetComponentsInChildren<UIWidget>(true);
            for (int i = 0; i < all.Length; ++i)
            {
                if (all[i].panel == this)
                {
                    result.Add(all[i]);
                }
            }
            return result;
        }
    }

    public UIDrawCall GetDrawCall(Material a_material)
    {
        for (int i = 0; i < m_drawCalls.Count; ++i)
        {
            if (m_drawCalls[i].baseMaterial == a_material)
            {
                return m_drawCalls[i];
            }
        }
        UIDrawCall dc = new UIDrawCall();
        dc.panel = this;
        dc.baseMaterial = a_material;
        dc.dynamicMaterial = a_material != null ? new Material(a_material) : null;
        dc.renderQueue = startingRenderQueue + m_drawCalls.Count;
        m_drawCalls.Add(dc);
        return dc;
    }

    public bool IsVisible(UIWidget a_widget)
    {
        if (a_widget == null || !a_widget.isVisible)
        {
            return false;
        }
        if (m_clipping == UIDrawCall.Clipping.None || m_clipping == UIDrawCall.Clipping.ConstrainButDontClip)
        {
            return true;
        }
        Vector4 clip = finalClipRegion;
        float minX = clip.x - clip.z * 0.5f;
        float maxX = clip.x + clip.z * 0.5f;
        float minY = clip.y - clip.w * 0.5f;
        float maxY = clip.y + clip.w * 0.5f;
        Vector3[] corners = a_widget.worldCorners;
        Vector3 lo = transform.InverseTransformPoint(corners[0]);
        Vector3 hi = transform.InverseTransformPoint(corners[2]);
        return Mathf.Max(lo.x, hi.x) >= minX && Mathf.Min(lo.x, hi.x) <= maxX && Mathf.Max(lo.y, hi.y) >= minY && Mathf.Min(lo.y, hi.y) <= maxY;
    }

    public void Refresh()
    {
        m_drawCalls.Clear();
    }

    /// <summary>
    /// Marks the panel for rebuilding: its draw calls are made again when next asked for.
    /// </summary>
    public void SetDirty()
    {
        m_drawCalls.Clear();
    }
}
