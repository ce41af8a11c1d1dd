/*
 * Base component for material and renderer effects: Play, Stop and IsActive do nothing by default
 * and are overridden by subclasses. GetTargetMats gathers every material on the renderers of the
 * named renderer groups of a model, in the order the groups are listed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShaderProperty : MonoBehaviour
{
    public virtual bool IsActive
    {
        get
        {
            return false;
        }
    }

    public virtual void Play(Model a_model)
    {

    }

    public static List<Material> GetTargetMats(Model a_model, string[] a_multiNodes)
    {
        List<Renderer> rends = new List<Renderer>();
        foreach (string multiNode in a_multiNodes)
        {
            rends.AddRange(a_model.FindRendererGroupRenderers(multiNode));
        }

        List<Material> mats = new List<Material>();
        foreach (Renderer rend in rends)
        {
            mats.AddRange(rend.materials);
        }

        return mats;
    }

    public virtual void Stop()
    {

    }
}
