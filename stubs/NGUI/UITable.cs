// Stand-in for NGUI's UITable: lays its children out in rows and columns sized by their widgets.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
    public enum Direction
    {
        Down,
        Up,
    }

    public int columns;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow;

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }

    private List<Transform> GetChildList()
    {
        List<Transform> result = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                result.Add(child);
            }
        }
        return result;
    }

    /// <summary>
    /// This stub has no sorting, pivot or cell alignment; children are placed in hierarchy order
    /// from the top-left corner.
    /// </summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        List<Transform> children = GetChildList();
        int count = children.Count;
        int cols = columns > 0 ? columns : Mathf.Max(count, 1);
        int rows = (count + cols - 1) / cols;
        Bounds[] bounds = new Bounds[count];
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[Mathf.Max(rows, 1)];
        for (int i = 0; i < count; ++i)
        {
            bounds[i] = ChildBounds(children[i]);
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
        }
        float yOffset = 0f;
        for (int row = 0; row < rows; ++row)
        {
            float xOffset = 0f;
            for (int col = 0; col < cols && row * cols + col < count; ++col)
            {
                int i = row * cols + col;
                Bounds b = bounds[i];
                Transform child = children[i];
                Vector3 pos = child.localPosition;
                pos.x = xOffset + padding.x - b.min.x;
                pos.y = direction == Direction.Down ? -(yOffset + padding.y) - b.max.y : yOffset + padding.y - b.min.y;
                child.localPosition = pos;
                xOffset += colWidth[col] + padding.x * 2f;
            }
            yOffset += rowHeight[row] + padding.y * 2f;
        }
    }

    private static Bounds ChildBounds(Transform a_child)
    {
        UIWidget[] widgets = a_child.GetComponentsInChildren<UIWidget>();
        bool any = false;
        Bounds result = new Bounds(Vector3.zero, Vector3.zero);
        for (int i = 0; i < widgets.Length; ++i)
        {
            Vector3[] corners = widgets[i].worldCorners;
            for (int c = 0; c < corners.Length; ++c)
            {
                Vector3 p = a_child.InverseTransformPoint(corners[c]);
                p.z = 0f;
                if (!any)
                {
                    result = new Bounds(p, Vector3.zero);
                    any = true;
                }
                else
                {
                    result.Encapsulate(p);
                }
            }
        }
        return result;
    }
}
