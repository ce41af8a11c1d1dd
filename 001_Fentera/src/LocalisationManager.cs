/*
 * Turns arbitrary parameter objects into display text through a registry of per-type functions,
 * which Awake fills with the StringLink and CardLink formatters. LocaliseParameter tries the exact
 * runtime type, then its immediate base type, then falls back to ToString.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalisationManager : MonoBehaviour
{
    private static LocalisationManager m_instance;

    private Dictionary<Type, Func<object, StringLibrary, string>> m_typeFunctions = new Dictionary<Type, Func<object, StringLibrary, string>>();

    public static LocalisationManager Instance { get { return m_instance; } }

    private void Awake()
    {
        m_instance = this;

        Add(typeof(StringLink), StringLink.LocaliseParameter);
        Add(typeof(CardLink), CardLink.LocaliseCard);
    }

    private void OnDestroy()
    {
        m_instance = null;
    }

    public void Add(Type a_type, Func<object, StringLibrary, string> a_function)
    {
        // Dictionary.Add throws when a type is already registered, including the two types added
        // in Awake.
        m_typeFunctions.Add(a_type, a_function);
    }

    public string LocaliseParameter(object a_object, StringLibrary a_lib, bool a_tagStrings = true)
    {
        Type objectType = a_object.GetType();
        if(a_tagStrings && objectType == typeof(string))
        {
            return "***" + a_object + "***";
        }

        Func<object, StringLibrary, string> localisationFunction;
        if (m_typeFunctions.TryGetValue(objectType, out localisationFunction))
        {
            return localisationFunction(a_object, a_lib);
        }
        
        // Only one base level is checked, so a class two steps below CardLink falls through to
        // ToString.
        if(objectType.BaseType != null && m_typeFunctions.TryGetValue(objectType.BaseType, out localisationFunction))
        {
            return localisationFunction(a_object, a_lib);
        }

        return a_object.ToString();
    }
}
