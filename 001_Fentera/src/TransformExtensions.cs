using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hierarchy searches called on a transform as if they were its own members; the walks are the
/// ones of ObjectUtils.
/// </summary>
public static class TransformExtensions
{
    /// <summary>
    /// Walks up from the transform itself and returns the first T found, or null.
    /// </summary>
    public static T GetParent<T>(this Transform a_transform) where T : Component
    {
        return ObjectUtils.GetParent<T>(a_transform);
    }

    /// <summary>
    /// The T on each direct child that has one, in child order. The walk is lazy, so take a copy
    /// before changing the hierarchy.
    /// </summary>
    public static IEnumerable<T> GetChildren<T>(this Transform a_transform) where T : Component
    {
        return ObjectUtils.GetChildren<T>(a_transform);
    }

    /// <summary>
    /// Every T on the descendants of the transform, depth first, not including the transform
    /// itself. The walk is lazy, so take a copy before changing the hierarchy.
    /// </summary>
    public static IEnumerable<T> GetChildrenRecursive<T>(this Transform a_transform) where T : Component
    {
        return ObjectUtils.GetChildrenRecursive<T>(a_transform);
    }

    /// <summary>
    /// True when a_parent is the transform itself or one of its ancestors, so an object counts as
    /// part of its own hierarchy.
    /// </summary>
    public static bool HasParent(this Transform a_transform, Transform a_parent)
    {
        if (a_parent == null)
        {
            return false;
        }

        Transform current = a_transform;
        while (current != null)
        {
            if (current == a_parent)
            {
                return true;
            }

            current = current.parent;
        }

        return false;
    }
}
