/*
 * Marks a field with a Unity property attribute, optionally naming an enum.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
  public string enumName;

  public EnumFlagAttribute() { }
  public EnumFlagAttribute(string name)
  {
    enumName = name;
  }
}
