// Stand-in for NGUI's UIWidget: colour, alpha, depth, size and pivot kept as state; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color m_color = Color.white;
    [SerializeField] protected Pivot m_pivot = Pivot.Center;
    [SerializeField] protected int m_width = 100;
    [SerializeField] protected int m_height = 100;
    [SerializeField] protected int m_depth;
    [SerializeField] protected Material m_material;

    public Color color
    {
        get { return m_color; }
        set
        {
            if (m_color != value)
            {
                m_color = value;
                MarkAsChanged();
            }
        }
    }

    public override float alpha
    {
        get { return m_color.a; }
        set
        {
            Color c = m_color;
            c.a = value;
            color = c;
        }
    }

    public int depth
    {
        get { return m_depth; }
        set { m_depth = value; }
    }

    public virtual int width
    {
        get { return m_width; }
        set { m_width = value; }
    }

    public virtual int height
    {
        get { return m_height; }
        set { m_height = value; }
    }

    public Pivot pivot
    {
        get { return m_pivot; }
        set { m_pivot = value; }
    }

    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)m_pivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    public Vector2 size
    {
        get { return new Vector2(width, height); }
        set { SetDimensions(Mathf.RoundToInt(value.x), Mathf.RoundToInt(value.y)); }
    }

    public Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * width;
            float y0 = -offset.y * height;
            float x1 = x0 + width;
            float y1 = y0 + height;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            for (int i = 0; i < corners.Length; ++i)
            {
                corners[i] = transform.TransformPoint(corners[i]);
            }
            return corners;
        }
    }

    public virtual Material material
    {
        get { return m_material; }
        // The setter keeps any material here; NGUI's base UIWidget throws NotImplementedException
        // on setting material, and only widget types that carry their own material accept one.
        set { m_material = value; }
    }

    public virtual Texture mainTexture
    {
        get { return m_material != null ? m_material.mainTexture : null; }
        // Setting mainTexture is silently ignored here; NGUI's base UIWidget throws
        // NotImplementedException on this setter instead.
        set { }
    }

    public UIPanel panel
    {
        get { return FindParentPanel(); }
    }

    public UIDrawCall drawCall
    {
        get
        {
            UIPanel p = panel;
            if (p == null || !enabled || !gameObject.activeInHierarchy)
            {
                return null;
            }
            return p.GetDrawCall(material);
        }
    }

    public bool isVisible
    {
        get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; }
    }

    public void SetDimensions(int a_width, int a_height)
    {
        width = a_width;
        height = a_height;
        MarkAsChanged();
    }

    /// <summary>
    /// Empty in this stub, so changing colour or size only updates the stored values; NGUI's
    /// UIWidget flags the widget as changed here so that its panel rebuilds the geometry.
    /// </summary>
    public virtual void MarkAsChanged()
    {
    }

    protected override void OnAnchor()
    {
        Transform parent = transform.parent;
        Vector3 pos = transform.localPosition;
        Vector3[] corners = localCorners;
        float left = pos.x + corners[0].x;
        float bottom = pos.y + corners[0].y;
        float right = pos.x + corners[2].x;
        float top = pos.y + corners[2].y;
        if (IsSet(leftAnchor)) { left = AnchorEdge(leftAnchor, parent, 0); }
        if (IsSet(rightAnchor)) { right = AnchorEdge(rightAnchor, parent, 0); }
        if (IsSet(bottomAnchor)) { bottom = AnchorEdge(bottomAnchor, parent, 1); }
        if (IsSet(topAnchor)) { top = AnchorEdge(topAnchor, parent, 1); }
        m_width = Mathf.Max(2, Mathf.RoundToInt(right - left));
        m_height = Mathf.Max(2, Mathf.RoundToInt(top - bottom));
        Vector2 offset = pivotOffset;
        pos.x = left + offset.x * m_width;
        pos.y = bottom + offset.y * m_height;
        transform.localPosition = pos;
        MarkAsChanged();
    }

    private static float AnchorEdge(AnchorPoint a_anchor, Transform a_parent, int a_axis)
    {
        UIWidget targetWidget = a_anchor.target.GetComponent<UIWidget>();
        float min;
        float max;
        if (targetWidget != null)
        {
            Vector3[] corners = targetWidget.worldCorners;
            Vector3 lo = a_parent != null ? a_parent.InverseTransformPoint(corners[0]) : corners[0];
            Vector3 hi = a_parent != null ? a_parent.InverseTransformPoint(corners[2]) : corners[2];
            min = lo[a_axis];
            max = hi[a_axis];
        }
        else
        {
            Vector3 p = a_parent != null ? a_parent.InverseTransformPoint(a_anchor.target.position) : a_anchor.target.position;
            min = p[a_axis];
            max = min;
        }
        return Mathf.Lerp(min, max, a_anchor.relative) + a_anchor.absolute;
    }
}
