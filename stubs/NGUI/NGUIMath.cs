// Stand-in for NGUI's NGUIMath: moving points between a world camera and a UI camera.
using UnityEngine;

public static class NGUIMath
{
    public static Vector3 WorldToLocalPoint(Vector3 a_worldPos, Camera a_worldCam, Camera a_uiCam, Transform a_relativeTo = null)
    {
        Vector3 point = a_uiCam.ViewportToWorldPoint(a_worldCam.WorldToViewportPoint(a_worldPos));
        if (a_relativeTo == null || a_relativeTo.parent == null)
        {
            return point;
        }
        return a_relativeTo.parent.InverseTransformPoint(point);
    }

    public static void OverlayPosition(Transform a_trans, Vector3 a_worldPos, Camera a_worldCam, Camera a_myCam)
    {
        a_trans.position = WorldToLocalPoint(a_worldPos, a_worldCam, a_myCam);
        Vector3 local = a_trans.localPosition;
        local.x = Mathf.Round(local.x);
        local.y = Mathf.Round(local.y);
        a_trans.localPosition = local;
    }
}
