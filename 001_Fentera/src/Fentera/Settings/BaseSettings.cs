/*
 * Base for settings groups. Each group supplies a name key and an icon, may override the empty
 * apply, default and post-load hooks, and can take its values from another object of its exact
 * type.
 */
using System.Reflection;
using UnityEngine;

namespace Fentera.Settings
{
	public abstract class BaseSettings
	{
		public abstract string Name { get; }

		public abstract string Icon { get; }

		public virtual void OnApply() {}

		public virtual void InitializeDefaultSettings() {}

		public virtual void PostLoad() {}

		public void Copy(BaseSettings a_fromSetting)
		{
			if (a_fromSetting.GetType() != GetType())
			{
				Debug.LogError("Attempting to copy one setting to another when setting types don't match! " + a_fromSetting.GetType().Name + " -> " + GetType().Name);
				return;
			}

			// Copies every public field by reflection. Fields that are not bool, int, float or
			// enum are logged and left unchanged, and a type mismatch copies nothing.
			FieldInfo[] fields = a_fromSetting.GetType().GetFields();

			foreach (FieldInfo field in fields)
			{
				bool isSupported = field.FieldType == typeof(bool) || field.FieldType == typeof(int) || field.FieldType == typeof(float) || field.FieldType.IsEnum;

				if (!isSupported)
				{
					Debug.LogError("Attempting to copy field which is not a bool, enum, int or float: " + field.Name);
					continue;
				}

				field.SetValue(this, field.GetValue(a_fromSetting));
			}
		}
	}
}
