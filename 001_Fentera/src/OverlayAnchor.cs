/*
 * Each frame, moves this object so it sits over m_anchorTo as the world camera sees it, in the 2D
 * camera's space.
 */
using UnityEngine;

public class OverlayAnchor : MonoBehaviour
{
    [SerializeField]
    private Transform m_anchorTo;
    [SerializeField]
    private Camera m_worldCamera;
    [SerializeField]
    private Camera m_2dCamera;

    private void Update()
    {
        NGUIMath.OverlayPosition(transform, m_anchorTo.position, m_worldCamera, m_2dCamera);
    }
}
