using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Creates, destroys, parents and searches engine objects. Objects that came from a pool go back
/// to their pool when destroyed through here.
/// </summary>
public static class ObjectUtils
{
    /// <summary>
    /// Compares engine objects by reference, so a destroyed object is still found as a key and no
    /// engine null check runs.
    /// </summary>
    public class ObjectRefComparer<T> : IEqualityComparer<T> where T : Object
    {
        public bool Equals(T a_x, T a_y)
        {
            return ReferenceEquals(a_x, a_y);
        }

        public int GetHashCode(T a_obj)
        {
            return RuntimeHelpers.GetHashCode(a_obj);
        }
    }

    /// <summary>
    /// Clones the prefab under the parent. With worldPositionStays the clone keeps the prefab's pose
    /// as a world pose, otherwise the prefab's pose is taken relative to the parent.
    /// </summary>
    public static T Instantiate<T>(T a_prefab, Transform a_parent, bool worldPositionStays = false) where T : Object
    {
        if (a_prefab == null)
        {
            Debug.LogError("ObjectUtils.Instantiate: prefab is null");
            return null;
        }

        return Object.Instantiate(a_prefab, a_parent, worldPositionStays);
    }

    /// <summary>
    /// Clones the prefab under the parent at the given pose. With worldPositionStays the position and
    /// rotation are world values, otherwise they are local to the parent.
    /// </summary>
    public static T Instantiate<T>(T a_prefab, Transform a_parent, Vector3 a_position, Quaternion a_rotation, bool worldPositionStays = true) where T : Object
    {
        T instance = Instantiate(a_prefab, a_parent, worldPositionStays);
        if (instance == null)
        {
            return null;
        }

        Transform transform = GetTransform(instance);
        if (transform != null)
        {
            if (worldPositionStays || a_parent == null)
            {
                transform.SetPositionAndRotation(a_position, a_rotation);
            }
            else
            {
                transform.localPosition = a_position;
                transform.localRotation = a_rotation;
            }
        }

        return instance;
    }

    /// <summary>
    /// A pooled object (one with a PoolItem) is handed back to its pool; anything else is destroyed.
    /// A component is taken to mean the object it sits on.
    /// </summary>
    public static void Destroy(Object a_obj)
    {
        if (a_obj == null)
        {
            return;
        }

        GameObject gameObject = GetGameObject(a_obj);
        if (gameObject == null)
        {
            Object.Destroy(a_obj);
            return;
        }

        PoolItem poolItem = gameObject.GetComponent<PoolItem>();
        if (poolItem != null && PoolManager.Instance != null && poolItem.Prefab != null)
        {
            poolItem.Free();
        }
        else
        {
            Object.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Reparents the component's transform, keeping its local position, rotation and scale.
    /// </summary>
    public static void SetParent(Component a_child, Transform a_parent)
    {
        a_child.transform.SetParent(a_parent, false);
    }

    /// <summary>
    /// Sets the layer of the object and everything below it.
    /// </summary>
    public static void SetLayerRecursively(GameObject a_object, int a_layer)
    {
        SetLayerRecursively(a_object, 0, a_layer);
    }

    /// <summary>
    /// Sets the layer of the object and everything below it, except objects whose current layer is
    /// in the ignore mask.
    /// </summary>
    public static void SetLayerRecursively(GameObject a_object, int a_ignoreMask, int a_layer)
    {
        if (a_object == null)
        {
            return;
        }

        if ((a_ignoreMask & (1 << a_object.layer)) == 0)
        {
            a_object.layer = a_layer;
        }

        Transform transform = a_object.transform;
        for (int i = 0; i < transform.childCount; i++)
        {
            SetLayerRecursively(transform.GetChild(i).gameObject, a_ignoreMask, a_layer);
        }
    }

    /// <summary>
    /// Walks up from the transform itself and returns the first T found, or null.
    /// </summary>
    public static T GetParent<T>(Transform a_transform) where T : Component
    {
        Transform current = a_transform;
        while (current != null)
        {
            T component = current.GetComponent<T>();
            if (component != null)
            {
                return component;
            }

            current = current.parent;
        }

        return null;
    }

    /// <summary>
    /// The T on each direct child that has one, in child order. The walk is lazy, so take a copy
    /// before changing the hierarchy.
    /// </summary>
    public static IEnumerable<T> GetChildren<T>(Transform a_transform) where T : Component
    {
        if (a_transform == null)
        {
            yield break;
        }

        for (int i = 0; i < a_transform.childCount; i++)
        {
            T component = a_transform.GetChild(i).GetComponent<T>();
            if (component != null)
            {
                yield return component;
            }
        }
    }

    /// <summary>
    /// Every T on the descendants of the transform, depth first, not including the transform
    /// itself. The walk is lazy, so take a copy before changing the hierarchy.
    /// </summary>
    public static IEnumerable<T> GetChildrenRecursive<T>(Transform a_transform) where T : Component
    {
        if (a_transform == null)
        {
            yield break;
        }

        for (int i = 0; i < a_transform.childCount; i++)
        {
            Transform child = a_transform.GetChild(i);

            T[] components = child.GetComponents<T>();
            for (int j = 0; j < components.Length; j++)
            {
                yield return components[j];
            }

            foreach (T component in GetChildrenRecursive<T>(child))
            {
                yield return component;
            }
        }
    }

    /// <summary>
    /// Depth-first search below the root for a transform with the given name; null when none.
    /// </summary>
    public static Transform FindChild(Transform a_root, string a_name)
    {
        if (a_root == null)
        {
            return null;
        }

        for (int i = 0; i < a_root.childCount; i++)
        {
            Transform child = a_root.GetChild(i);
            if (child.name == a_name)
            {
                return child;
            }

            Transform found = FindChild(child, a_name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }

    private static GameObject GetGameObject(Object a_obj)
    {
        GameObject gameObject = a_obj as GameObject;
        if (!ReferenceEquals(gameObject, null))
        {
            return gameObject;
        }

        Component component = a_obj as Component;
        return ReferenceEquals(component, null) ? null : component.gameObject;
    }

    private static Transform GetTransform(Object a_obj)
    {
        GameObject gameObject = GetGameObject(a_obj);
        return gameObject != null ? gameObject.transform : null;
    }
}
