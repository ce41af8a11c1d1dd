// Stand-in for NGUI's UIRoot: the root of a UI hierarchy and the virtual height it is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        Flexible,
        Constrained,
        ConstrainedOnMobiles,
    }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.Flexible)
            {
                return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
            }
            return manualHeight;
        }
    }

    protected virtual void Update()
    {
        float size = 2f / activeHeight;
        Vector3 scale = transform.localScale;
        if (scale.x != size || scale.y != size || scale.z != size)
        {
            transform.localScale = new Vector3(size, size, size);
        }
    }
}
