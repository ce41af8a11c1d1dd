using UnityEngine;

/// <summary>
/// Keeps this object at a fixed place on screen, given in viewport coordinates, at a set distance
/// in front of the target camera, so a world object stays put however the screen is shaped.
/// </summary>
public class ScreenToWorldAnchor : MonoBehaviour
{
    [SerializeField]
    private Camera m_targetCamera;

    /// <summary>
    /// x and y from 0 (bottom left) to 1 (top right); z is the distance from the camera.
    /// </summary>
    [SerializeField]
    private Vector3 m_viewportPosition = new Vector3(0.5f, 0.5f, 10f);

    public Camera TargetCamera
    {
        get { return m_targetCamera; }
        set
        {
            m_targetCamera = value;
            UpdatePosition();
        }
    }

    private void OnEnable()
    {
        UpdatePosition();
    }

    private void LateUpdate()
    {
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        if (m_targetCamera != null)
        {
            transform.position = m_targetCamera.ViewportToWorldPoint(m_viewportPosition);
        }
    }
}
