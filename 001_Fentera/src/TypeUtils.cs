/*
 * Reflection helpers. They list the concrete types assignable to a given type, copy a dictionary
 * through a value cloner, find an instance field up the inheritance chain, and fetch a field's
 * attribute of a given type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;

public class TypeUtils : MonoBehaviour
{

    public static List<Type> GetAllAssignableTypes(Type a_type)
    {
        var result = new List<Type>();
        // Only the assembly that defines a_type is searched. a_type itself is included when it is
        // concrete, and interfaces are excluded because they are abstract.
        var types = a_type.Assembly.GetTypes();
        foreach (var type in types)
        {
            if (a_type.IsAssignableFrom(type) && !type.IsAbstract)
            {
                result.Add(type);
            }
        }

        return result;
    }

    public static Dictionary<TKey, TValue> DeepCloneDictionary<TKey, TValue>(Dictionary<TKey, TValue> a_original, Func<TValue, TValue> a_cloneValue)
    {
        var result = new Dictionary<TKey, TValue>();

        foreach (var item in a_original)
        {
            // Keys are reused as they are; only values go through a_cloneValue. The new dictionary
            // uses the default key comparer.
            result.Add(item.Key, a_cloneValue(item.Value));
        }

        return result;
    }

    public static FieldInfo GetFieldRecursive(Type a_type, string a_fieldName) 
    {
        if (a_type == null)
            return null;

        // DeclaredOnly makes each level check only its own fields, which also finds private fields
        // of base classes. Recursion ends with null once BaseType runs out past System.Object.
        var fieldInfo = a_type.GetField(a_fieldName, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
        if (fieldInfo != null)
            return fieldInfo;

        return GetFieldRecursive(a_type.BaseType, a_fieldName);
    }

    public static T GetAttribute<T>(FieldInfo a_fieldInfo) where T : Attribute
    {
        // Returns the first attribute that is a T, including subclasses of T, or null if none is
        // found.
        var customAttributes = a_fieldInfo.GetCustomAttributes(false);

        foreach(var customAttribute in customAttributes)
        {
            T t = customAttribute as T;
            if (t != null)
                return t;
        }

        return null;
    }
}
