// Stand-in for NGUI's UIGrid: lays its children out in fixed-size cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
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

    public virtual void Reposition()
    {
        repositionNow = false;
        // Children keep their hierarchy order in this stub, which has no sorting or pivot options;
        // NGUI's UIGrid can sort and offset cells before placing them.
        List<Transform> children = GetChildList();
        int x = 0;
        int y = 0;
        for (int i = 0; i < children.Count; ++i)
        {
            Transform child = children[i];
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
