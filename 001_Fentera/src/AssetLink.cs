/*
 * Stores a reference to an IAsset as an id string plus an asset guid, so serialized data can point
 * at assets held in AssetManager libraries. The typed subclass resolves the reference through its
 * AssetLibrary's Get(id, guid), and returns null while no AssetManager instance exists. Equality
 * compares both strings. The extension methods turn sequences of links into sequences of assets
 * and back. AssetLinkTypeAttribute lets a member carry a Type, which Get reads back through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class AssetLinkTypeAttribute : Attribute
{
    public Type Type;


    public AssetLinkTypeAttribute(Type a_type)
    {
        Type = a_type;
    }

    /// <summary>
    /// Returns null for a null member or for a member without the attribute.
    /// </summary>
    public static Type Get(System.Reflection.MemberInfo a_memberInfo)
    {
        Type assetLinkType = null;
        if (a_memberInfo != null)
        {
            AssetLinkTypeAttribute assetLinkTypeAttribute = ParadoxNotion.ReflectionTools.RTGetAttribute<AssetLinkTypeAttribute>(a_memberInfo, false);
            if (assetLinkTypeAttribute != null)
            {
                assetLinkType = assetLinkTypeAttribute.Type;
            }
        }

        return assetLinkType;
    }
}


[Serializable]
public abstract class AssetLink : IEquatable<AssetLink>
{
    public string m_id;
    public string m_assetGuid;


    public abstract Type Type
    {
        get;
    }


    public string Id
    {
        get
        {
            return m_id;
        }
        set
        {
            m_id = value;
        }
    }


    public string AssetGuid
    {
        get
        {
            return m_assetGuid;
        }
        set
        {
            m_assetGuid = value;
        }
    }


    /// <summary>
    /// A link counts as null when its id is null or empty, even if a guid is set.
    /// </summary>
    public virtual bool IsNull
    {
        get
        {
            return string.IsNullOrEmpty(m_id);
        }
    }


    public override string ToString()
    {
        return m_id;
    }


    /// <summary>
    /// Only the id is written, so m_assetGuid keeps its old value. The object must implement
    /// IAsset, because otherwise the cast yields null and reading AssetId throws.
    /// </summary>
    public void SetObject(UnityEngine.Object a_object)
    {
        if (a_object != null)
        {
            m_id = (a_object as IAsset).AssetId;
        }
        else
        {
            m_id = null;
        }
    }


    /// <summary>
    /// Two links are equal when both id and guid match by ordinal string comparison. The concrete
    /// subclass type is not compared.
    /// </summary>
    public virtual bool Equals(AssetLink a_other)
    {
        if ((object)this == null || (object)a_other == null)
        {
            return object.Equals(this, a_other);
        }

        if (m_id == a_other.m_id && m_assetGuid == a_other.m_assetGuid)
        {
            return true;
        }

        return false;
    }


    public override bool Equals(object a_obj)
    {
        if ((object)this == null || a_obj == null)
        {
            return object.Equals(this, a_obj);
        }

        AssetLink other = a_obj as AssetLink;
        if (other == (AssetLink)null)
        {
            return false;
        }

        return Equals(other);
    }


    /// <summary>
    /// Hashes the same two strings that Equals compares, treating null as empty, so equal links
    /// always hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 19;
        hash = (hash * 31) + (m_id ?? string.Empty).GetHashCode();
        hash = (hash * 31) + (m_assetGuid ?? string.Empty).GetHashCode();
        return hash;
    }


    /// <summary>
    /// The casts to object avoid recursing into this operator. Two nulls compare equal, and one
    /// null against a non-null does not.
    /// </summary>
    public static bool operator ==(AssetLink a_lhs, AssetLink a_rhs)
    {
        if ((object)a_lhs == null || (object)a_rhs == null)
        {
            return object.Equals(a_lhs, a_rhs);
        }

        return a_lhs.Equals(a_rhs);
    }


    public static bool operator !=(AssetLink a_lhs, AssetLink a_rhs)
    {
        if ((object)a_lhs == null || (object)a_rhs == null)
        {
            return !object.Equals(a_lhs, a_rhs);
        }

        return !a_lhs.Equals(a_rhs);
    }
}


[Serializable]
public abstract class AssetLink<T> : AssetLink where T : UnityEngine.Object, IAsset
{
    public abstract IAssetQuery<T> AssetLibrary
    {
        get;
    }


    public virtual void Set(T a_asset)
    {
        SetObject(a_asset);
    }


    /// <summary>
    /// ReferenceEquals bypasses Unity's overloaded null check, so only a cleared Instance makes
    /// this return null.
    /// </summary>
    public virtual T Resolve()
    {
        if (!object.ReferenceEquals(AssetManager.Instance, null))
        {
            return AssetLibrary.Get(Id, AssetGuid);
        }
        return null;
    }


    /// <summary>
    /// Uses UnityEngine.Object equality, so a link that cannot be resolved matches a null asset.
    /// </summary>
    public bool LinksTo(T a_asset)
    {
        return Resolve() == a_asset;
    }
}


public static class AssetLinkEnumerableExtensions
{
    /// <summary>
    /// Null links map to null results. Evaluation is deferred until the sequence is enumerated.
    /// </summary>
    public static IEnumerable<T2> Resolve<T1, T2>(this IEnumerable<T1> enumerable) where T1 : AssetLink<T2> where T2 : UnityEngine.Object, IAsset
    {
        return enumerable.Select(c => c == null ? null : c.Resolve());
    }


    /// <summary>
    /// Each element produces a freshly created link. The sequence is lazy, so enumerating it twice
    /// creates new links.
    /// </summary>
    public static IEnumerable<T2> Link<T1, T2>(this IEnumerable<T1> enumerable) where T1 : UnityEngine.Object, IAsset where T2 : AssetLink<T1>, new()
    {
        return enumerable.Select(c =>
        {
            T2 link = new T2();
            link.Set(c);
            return link;
        });
    }
}
