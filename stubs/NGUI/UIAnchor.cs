// Stand-in for NGUI's UIAnchor: places its object at a side of the camera view or of a container widget.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public static float GlobalScreenSafeOffset;

    public Camera uiCamera;
    public GameObject container;
    public Side side = Side.Center;
    public bool runOnlyOnce = true;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;

    public void Start()
    {
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
        Update();
    }

    public void Update()
    {
        UIWidget widget = container != null ? container.GetComponent<UIWidget>() : null;
        Vector3 pos;
        if (widget != null)
        {
            Vector3[] corners = widget.worldCorners;
            Vector3 lo = corners[0];
            Vector3 hi = corners[2];
            Vector2 f = SideFactor();
            pos = new Vector3(Mathf.Lerp(lo.x, hi.x, f.x), Mathf.Lerp(lo.y, hi.y, f.y), transform.position.z);
            Vector3 size = hi - lo;
            pos.x += relativeOffset.x * size.x;
            pos.y += relativeOffset.y * size.y;
            if (uiCamera != null)
            {
                Vector3 screen = uiCamera.WorldToScreenPoint(pos);
                screen.x += pixelOffset.x;
                screen.y += pixelOffset.y;
                pos = uiCamera.ScreenToWorldPoint(screen);
            }
        }
        else if (uiCamera != null)
        {
            Rect rect = uiCamera.pixelRect;
            float safeX = GlobalScreenSafeOffset * rect.width;
            float safeY = GlobalScreenSafeOffset * rect.height;
            rect.x += safeX * 0.5f;
            rect.y += safeY * 0.5f;
            rect.width -= safeX;
            rect.height -= safeY;
            Vector2 f = SideFactor();
            float x = rect.x + rect.width * (f.x + relativeOffset.x) + pixelOffset.x;
            float y = rect.y + rect.height * (f.y + relativeOffset.y) + pixelOffset.y;
            float depth = uiCamera.WorldToScreenPoint(transform.position).z;
            pos = uiCamera.ScreenToWorldPoint(new Vector3(x, y, depth));
        }
        else
        {
            return;
        }
        transform.position = pos;
        if (runOnlyOnce)
        {
            enabled = false;
        }
    }

    private Vector2 SideFactor()
    {
        switch (side)
        {
            case Side.BottomLeft: return new Vector2(0f, 0f);
            case Side.Left: return new Vector2(0f, 0.5f);
            case Side.TopLeft: return new Vector2(0f, 1f);
            case Side.Top: return new Vector2(0.5f, 1f);
            case Side.TopRight: return new Vector2(1f, 1f);
            case Side.Right: return new Vector2(1f, 0.5f);
            case Side.BottomRight: return new Vector2(1f, 0f);
            case Side.Bottom: return new Vector2(0.5f, 0f);
            default: return new Vector2(0.5f, 0.5f);
        }
    }
}
