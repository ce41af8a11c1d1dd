/*
 * Links to a Spice either as a live placed instance, identified by instance ID, or as an asset
 * through the base AssetLink. Set picks instance mode when the spice is found in Spice's registry,
 * and Resolve uses the matching lookup. Equality and hashing cover both the base link and the
 * instance ID.
 */
using System;
using NodeCanvas.Framework;
using UnityEngine;

[System.Serializable]
public class SpiceLink : AssetLink<Spice>, IAgentComponent
{
    public string m_instanceId = null;

    public SpiceLink()
    {
    }

    public SpiceLink(Spice a_spice)
    {
        this.Set(a_spice);
    }

    #region AssetLink Implementation

    public override Type Type { get { return typeof(Spice); } }
    public override IAssetQuery<Spice> AssetLibrary { get { return AssetManager.Instance.Spices; } }

    public string InstanceId { get { return m_instanceId; } set { m_instanceId = value; } }

    public override void Set(Spice a_spice)
    {
        // check if this is a spice instance
        if (a_spice != null)
        {
            // Instance mode keeps the instance ID and asset ID and clears the asset GUID. A spice
            // missing from the registry, such as a prefab, falls back to an asset link.
            Spice spice = Spice.GetSpiceInstanceByInstanceId(a_spice.InstanceId);
            if (spice != null)
            {
                this.m_instanceId = spice.InstanceId;
                this.m_id = spice.Id;
                this.m_assetGuid = null;

                return;
            }
        }

        this.m_instanceId = null;
        base.Set(a_spice);
    }

    public override Spice Resolve()
    {
        // In instance mode, a spice that has been destroyed is no longer in the registry, so this
        // returns null.
        if (string.IsNullOrEmpty(m_instanceId) == false)
            return Spice.GetSpiceInstanceByInstanceId(m_instanceId);
            
        return base.Resolve();
    }

    public override bool Equals(AssetLink a_other)
    {
        SpiceLink otherSpiceLink = a_other as SpiceLink;

        // Two links are equal only when the base link matches and the instance IDs match too.
        return base.Equals(a_other) &&
            this.m_instanceId == otherSpiceLink.m_instanceId;
    }

    public override bool Equals(object a_obj)
    {
        if (this == null || a_obj == null)
            return object.Equals(this, a_obj);

        // Objects that aren't SpiceLinks compare as unequal.
        SpiceLink link = a_obj as SpiceLink;
        if (link == null)
            return false;

        return Equals((AssetLink)link);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = base.GetHashCode();

            // A null instance ID hashes like an empty string. The unchecked block lets the
            // multiply-and-add wrap around on overflow.
            hash = hash * 31 + (m_instanceId ?? string.Empty).GetHashCode();

            return hash;
        }
    }

    #endregion

    #region IAgentComponent Implementation

    /// <summary>
    /// Each access resolves the link again, so it returns the current instance or asset.
    /// </summary>
    public Component Component { get{ return Resolve(); } }

    #endregion
}
