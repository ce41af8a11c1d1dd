// Stand-in for NGUI's NGUITools: layer, camera and depth helpers over the object hierarchy.
using UnityEngine;

public static class NGUITools
{
    public static void SetLayer(GameObject a_go, int a_layer)
    {
        a_go.layer = a_layer;
        Transform t = a_go.transform;
        for (int i = 0; i < t.childCount; ++i)
        {
            SetLayer(t.GetChild(i).gameObject, a_layer);
        }
    }

    public static Camera FindCameraForLayer(int a_layer)
    {
        int mask = 1 << a_layer;
        for (int i = 0; i < UICamera.list.size; ++i)
        {
            Camera cam = UICamera.list[i].cachedCamera;
            if (cam != null && (cam.cullingMask & mask) != 0)
            {
                return cam;
            }
        }
        Camera main = Camera.main;
        if (main != null && (main.cullingMask & mask) != 0)
        {
            return main;
        }
        Camera[] cameras = Object.FindObjectsOfType<Camera>();
        for (int i = 0; i < cameras.Length; ++i)
        {
            if (cameras[i].enabled && (cameras[i].cullingMask & mask) != 0)
            {
                return cameras[i];
            }
        }
        return null;
    }

    public static int AdjustDepth(GameObject a_go, int a_adjustment)
    {
        if (a_go == null)
        {
            return 0;
        }
        if (a_go.GetComponent<UIPanel>() != null)
        {
            UIPanel[] panels = a_go.GetComponentsInChildren<UIPanel>(true);
            for (int i = 0; i < panels.Length; ++i)
            {
                panels[i].depth += a_adjustment;
            }
            return 1;
        }
        UIWidget[] widgets = a_go.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgets.Length; ++i)
        {
            widgets[i].depth += a_adjustment;
        }
        return 2;
    }
}
