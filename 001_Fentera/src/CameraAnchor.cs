/*
 * Pins this object to a point in a camera's view. The point is a fraction of the camera's pixel
 * rectangle plus a pixel offset, pushed m_depth units into the scene with ScreenToWorldPoint, and
 * the object takes the camera's rotation. It moves again when enabled, when the relative offset is
 * set, and on each UICamera.onScreenResize event, which Awake subscribes to.
 */
using UnityEngine;

public class CameraAnchor : MonoBehaviour
{
    [SerializeField] private Camera m_camera;
    [SerializeField] private Vector2 m_relativeOffset;
    [SerializeField] private Vector2 m_pixelOffset;
    [SerializeField] private float m_depth;
    [SerializeField] private bool m_screenSafe;
	
    private void Awake()
    {
        UICamera.onScreenResize += this.ScreenSizeChanged;
    }
    private void OnEnable() 
    {
        this.UpdatePosition();
    }

    public void SetRelativeOffset(Vector2 a_offset)
    {
        m_relativeOffset = a_offset;
        UpdatePosition();
    }

    public void UpdatePosition()
    {
        if(m_camera == null) return;
     
        m_camera.ResetAspect();
        float depth = m_depth;
        var rect = m_camera.pixelRect;
        // Shrinks the rect evenly on both sides by the global safe fraction; with a 1000-pixel
        // width and a fraction of 0.1, x moves 50 pixels in and the width drops to 900.
        if(m_screenSafe)
        {
            float offset = UIAnchor.GlobalScreenSafeOffset * m_camera.pixelRect.width;
            float offsetY = UIAnchor.GlobalScreenSafeOffset * m_camera.pixelRect.height;
            rect.x += offset * 0.5f;
            rect.y += offsetY * 0.5f;
            rect.width -= offset;
            rect.height -= offsetY;
        }
        float x = rect.x + m_pixelOffset.x + rect.width * m_relativeOffset.x;
        float y = rect.y + m_pixelOffset.y + rect.height * m_relativeOffset.y;               
        Vector3 pos = m_camera.ScreenToWorldPoint( new Vector3(x,y, depth));
        this.transform.position = pos;
        this.transform.rotation = m_camera.transform.rotation;
    }

    private void ScreenSizeChanged()
    {
        if(m_camera != null)
        {
            this.UpdatePosition();
        }
    }
}
