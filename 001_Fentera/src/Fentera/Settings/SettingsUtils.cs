using System;
using System.Reflection;
using Fentera.Quality;
using UnityEngine;

namespace Fentera.Settings
{
	using Platform = Fentera.Quality.Platform;

	/// <summary>
	/// Reads the setting attributes of settings fields and answers platform questions for them.
	/// </summary>
	public static class SettingsUtils
	{
		public static bool IsPC()
		{
			Platform platform = QualitySettingsManager.GetPlatform();
			return platform == Platform.Windows || platform == Platform.Mac || platform == Platform.Linux;
		}

		public static bool IsConsole()
		{
			return !IsPC();
		}

		/// <summary>
		/// The first attribute of type T on the field, or null.
		/// </summary>
		public static T GetAttribute<T>(FieldInfo a_fieldInfo) where T : Attribute
		{
			object[] attributes = a_fieldInfo.GetCustomAttributes(typeof(T), true);
			return attributes.Length > 0 ? attributes[0] as T : null;
		}

		/// <summary>
		/// False for disabled fields and for fields that the field or its settings class limits to
		/// PC, to consoles or to a list of platforms that leaves this one out.
		/// </summary>
		public static bool IsSettingFieldAvailableOnCurrentPlatform(FieldInfo a_fieldInfo)
		{
			if (GetAttribute<SettingDisabledAttribute>(a_fieldInfo) != null)
			{
				return false;
			}

			return IsAvailable(a_fieldInfo) && IsAvailable(a_fieldInfo.DeclaringType);
		}

		/// <summary>
		/// False, with the reason, when the graphics device is below the shader model the field needs.
		/// </summary>
		public static bool IsSettingFieldSupported(FieldInfo a_fieldInfo, out string a_unsupportedReason)
		{
			a_unsupportedReason = string.Empty;

			SettingRequiresShaderModelAttribute shaderModel = GetAttribute<SettingRequiresShaderModelAttribute>(a_fieldInfo);
			if (shaderModel != null && SystemInfo.graphicsShaderLevel < shaderModel.GetShaderModel())
			{
				a_unsupportedReason = "Requires shader model " + (shaderModel.GetShaderModel() / 10.0f).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
				return false;
			}

			return true;
		}

		/// <summary>
		/// The field's int range as (min, max); 0 to 100 without a range attribute.
		/// </summary>
		public static Vector2 GetIntRangeOfSettingField(FieldInfo a_fieldInfo)
		{
			SettingIntRangeAttribute range = GetAttribute<SettingIntRangeAttribute>(a_fieldInfo);
			return range != null ? new Vector2(range.GetMin(), range.GetMax()) : new Vector2(0.0f, 100.0f);
		}

		/// <summary>
		/// The field's float range as (min, max); 0 to 1 without a range attribute.
		/// </summary>
		public static Vector2 GetFloatRangeOfSettingField(FieldInfo a_fieldInfo)
		{
			SettingFloatRangeAttribute range = GetAttribute<SettingFloatRangeAttribute>(a_fieldInfo);
			return range != null ? new Vector2(range.GetMin(), range.GetMax()) : new Vector2(0.0f, 1.0f);
		}

		/// <summary>
		/// The field's description key, else its name key, else the field's own name.
		/// </summary>
		public static string GetDescriptionOfSettingField(FieldInfo a_fieldInfo)
		{
			SettingDescriptionAttribute description = GetAttribute<SettingDescriptionAttribute>(a_fieldInfo);
			if (description != null)
			{
				return description.GetDescription();
			}

			SettingNameAttribute name = GetAttribute<SettingNameAttribute>(a_fieldInfo);
			if (name != null)
			{
				return name.GetName();
			}

			return a_fieldInfo.Name;
		}

		private static bool IsAvailable(MemberInfo a_member)
		{
			if (a_member == null)
			{
				return true;
			}

			if (a_member.GetCustomAttributes(typeof(SettingPCOnlyAttribute), true).Length > 0 && !IsPC())
			{
				return false;
			}

			if (a_member.GetCustomAttributes(typeof(SettingConsoleOnlyAttribute), true).Length > 0 && !IsConsole())
			{
				return false;
			}

			object[] platformOnly = a_member.GetCustomAttributes(typeof(SettingPlatformOnlyAttribute), true);
			if (platformOnly.Length > 0)
			{
				Platform platform = QualitySettingsManager.GetPlatform();
				for (int i = 0; i < platformOnly.Length; i++)
				{
					SettingPlatformOnlyAttribute attribute = (SettingPlatformOnlyAttribute)platformOnly[i];
					if (Array.IndexOf(attribute.Platforms, platform) >= 0)
					{
						return true;
					}
				}

				return false;
			}

			return true;
		}
	}
}
