/*
 * Collects asset links into one serializable set per concrete link type. Null links, and links
 * whose AssetGuid is already in their set, are skipped. AddReference fills the sets,
 * GetReferences<T> reads back the links of exactly type T, and Clear removes every set. Links are
 * stored as SerializableAssetLink and rebuilt through Get with the set's recorded type each time
 * they are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[Serializable]
public class SerializationContext
{
    [Serializable]
    class AssetReferenceSet
    {
        [SerializeField]
        SerializableSystemType m_type;
        [SerializeField]
        List<SerializableAssetLink> m_assets = new List<SerializableAssetLink>();


        public AssetReferenceSet(Type a_type)
        {
            m_type = new SerializableSystemType(a_type);
        }

        public Type Type { get { return m_type.SystemType; } }

        /// <summary>
        /// Rebuilds each stored entry with Get, using the set's recorded Type, at the moment the
        /// enumeration reaches it.
        /// </summary>
        public IEnumerable<AssetLink> Assets
        {
            get
            {
                for ( int i = 0; i < m_assets.Count; i++ )
                {
                    yield return m_assets[i].Get(Type);
                }
            }
        }

        public void Add(AssetLink a_asset)
        {
            m_assets.Add(new SerializableAssetLink(a_asset));
        }

        public bool Contains(AssetLink a_asset)
        {
            // Duplicates are judged by AssetGuid alone, so two link objects for the same asset
            // count as one.
            return m_assets.Any(a => a.AssetGuid == a_asset.AssetGuid);
        }
    }

    [SerializeField]
    List<AssetReferenceSet> m_assetReferences = new List<AssetReferenceSet>();



    public IEnumerable<T> GetReferences<T>() where T : AssetLink, new()
    {
        Type type = typeof(T);
        for ( int i = 0; i < m_assetReferences.Count; i++ )
        {
            AssetReferenceSet assetReferenceSet = m_assetReferences[i];
            // Types must match exactly, so a set for a subclass of T is not returned. Only the
            // first matching set is read before the loop stops.
            if ( type == assetReferenceSet.Type )
            {
                foreach ( var asset in assetReferenceSet.Assets )
                {
                    yield return (asset as T);
                }
                break;
            }
        }
    }

    public void AddReference(AssetLink a_asset)
    {
        // Null links are ignored and create no set.
        if ( a_asset.IsNull ) { return; }

        // The runtime type picks the set, so a SceneLink and a SpiceLink go into separate sets.
        Type type = a_asset.GetType();
        AssetReferenceSet set = GetReferenceSet(type);
        if ( set == null )
        {
            set = new AssetReferenceSet(type);
            m_assetReferences.Add(set);
        }

        // A link is only added once per AssetGuid, however often AddReference is called with it.
        if ( !set.Contains(a_asset) )
        {
            set.Add(a_asset);
        }
    }

    private AssetReferenceSet GetReferenceSet(Type a_type)
    {
        for ( int i = 0; i < m_assetReferences.Count; i++ )
        {
            AssetReferenceSet assetReferenceSet = m_assetReferences[i];
            if ( a_type == assetReferenceSet.Type )
            {
                return assetReferenceSet;
            }
        }

        return null;
    }

    public void Clear()
    {
        m_assetReferences.Clear();
    }
}
