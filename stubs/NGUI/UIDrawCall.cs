// Stand-in for NGUI's UIDrawCall: the batch a panel would draw its widgets with, kept as plain state.
using UnityEngine;

public class UIDrawCall
{
    public enum Clipping
    {
        None,
        TextureMask,
        SoftClip,
        ConstrainButDontClip,
    }

    public UIPanel panel;
    public Material baseMaterial;
    public Material dynamicMaterial;
    public int renderQueue;
}
