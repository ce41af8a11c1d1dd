// Stand-in for NGUI's UICamera: the camera that shows a UI, and the screen-resize notification.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public delegate void OnScreenResize();

    public static BetterList<UICamera> list = new BetterList<UICamera>();
    public static OnScreenResize onScreenResize;

    private static int s_lastWidth;
    private static int s_lastHeight;

    private Camera m_camera;

    public Camera cachedCamera
    {
        get
        {
            if (m_camera == null)
            {
                m_camera = GetComponent<Camera>();
            }
            return m_camera;
        }
    }

    public static Camera mainCamera
    {
        get { return list.size > 0 ? list[0].cachedCamera : null; }
    }

    protected virtual void OnEnable()
    {
        if (!list.Contains(this))
        {
            // The list is not sorted in this stub, so the first camera enabled serves as
            // mainCamera; NGUI's UICamera sorts the list after adding.
            list.Add(this);
        }
        if (s_lastWidth == 0)
        {
            s_lastWidth = Screen.width;
            s_lastHeight = Screen.height;
        }
    }

    protected virtual void OnDisable()
    {
        list.Remove(this);
    }

    protected virtual void Update()
    {
        if (list.size == 0 || list[0] != this)
        {
            return;
        }
        if (Screen.width != s_lastWidth || Screen.height != s_lastHeight)
        {
            s_lastWidth = Screen.width;
            s_lastHeight = Screen.height;
            if (onScreenResize != null)
            {
                onScreenResize();
            }
        }
    }
}
