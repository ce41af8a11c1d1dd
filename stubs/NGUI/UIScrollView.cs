// Stand-in for NGUI's UIScrollView: moves its content under a clipping panel; bounds come from child widgets.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public float scrollWheelFactor = 0.25f;

    private UIPanel m_panel;
    private bool m_originKept;
    private Vector3 m_originPosition;
    private Vector2 m_originClipOffset;

    public UIPanel panel
    {
        get
        {
            if (m_panel == null)
            {
                m_panel = GetComponent<UIPanel>();
            }
            return m_panel;
        }
    }

    public Bounds bounds
    {
        get
        {
            UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
            bool any = false;
            Bounds result = new Bounds(Vector3.zero, Vector3.zero);
            for (int i = 0; i < widgets.Length; ++i)
            {
                Vector3[] corners = widgets[i].worldCorners;
                for (int c = 0; c < corners.Length; ++c)
                {
                    Vector3 p = transform.InverseTransformPoint(corners[c]);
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

    protected virtual void Awake()
    {
        KeepOrigin();
    }

    private void KeepOrigin()
    {
        if (!m_originKept)
        {
            m_originKept = true;
            m_originPosition = transform.localPosition;
            m_originClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
        }
    }

    public void MoveRelative(Vector3 a_relative)
    {
        KeepOrigin();
        // Attached scroll bars are not updated in this stub; NGUI's UIScrollView refreshes them
        // after each move.
        transform.localPosition += a_relative;
        if (panel != null)
        {
            panel.clipOffset -= new Vector2(a_relative.x, a_relative.y);
        }
    }

    public void ResetPosition()
    {
        KeepOrigin();
        transform.localPosition = m_originPosition;
        if (panel != null)
        {
            panel.clipOffset = m_originClipOffset;
        }
    }

    public void Scroll(float a_delta)
    {
        // In this stub the wheel moves the content at once by delta times factor times clip
        // height, e.g. delta 1, factor 0.25, height 200 gives a y move of -50; NGUI's UIScrollView
        // adds wheel input as momentum instead.
        float page = panel != null ? panel.baseClipRegion.w : 0f;
        MoveRelative(new Vector3(0f, -a_delta * scrollWheelFactor * page, 0f));
    }
}
