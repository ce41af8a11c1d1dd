/*
 * Makes a System.Type storable by Unity serialization by keeping its name, assembly-qualified name
 * and assembly name as strings. The Type object itself is not serialized, so after loading,
 * SystemType resolves it lazily from the assembly-qualified name on first access and caches it.
 */
using System;
using UnityEngine;

[Serializable]
public class SerializableSystemType
{
    [SerializeField]
    private String m_Name;

    [SerializeField]
    private String m_AssemblyQualifiedName;

    [SerializeField]
    private String m_AssemblyName;


    private Type m_SystemType;

    public SerializableSystemType(Type _SystemType)
    {
        m_SystemType = _SystemType;
        m_Name = _SystemType.Name;
        m_AssemblyQualifiedName = _SystemType.AssemblyQualifiedName;
        m_AssemblyName = _SystemType.Assembly.FullName;
    }

    public String Name
    {
        get
        { return m_Name; }
    }

    public String AssemblyQualifiedName
    {
        get
        { return m_AssemblyQualifiedName; }
    }

    public String AssemblyName
    {
        get
        { return m_AssemblyName; }
    }

    public Type SystemType
    {
        get
        {
            if (m_SystemType == null)
                GetSystemType();

            return m_SystemType;
        }
    }

    private void GetSystemType()
    {
        String typeName = m_AssemblyQualifiedName;

        // Type.GetType returns null when the type cannot be found, so in that case the getter
        // tries again on every later access.
        m_SystemType = Type.GetType(typeName);
    }

}
