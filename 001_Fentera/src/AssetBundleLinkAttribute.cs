/*
 * Property attribute that carries an asset type, an optional default bundle name and a required
 * flag, all set once at construction.
 */
using System;
using UnityEngine;

public class AssetBundleLinkAttribute : PropertyAttribute
{
    public readonly Type type;
    public readonly string defaultBundle;
    public readonly bool required;
    public AssetBundleLinkAttribute(Type type, string defaultBundle = null, bool required = false)
    {
        this.type = type;
        this.defaultBundle = defaultBundle;
        this.required = required;
    }
}
