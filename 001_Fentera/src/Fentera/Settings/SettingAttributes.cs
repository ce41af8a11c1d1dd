/*
 * Defines the attributes that tag settings classes, fields and enums. Most carry no data and act
 * as flags; the others store their constructor arguments and hand them back unchanged through
 * getters or a read-only property. Every one of them allows repeats on the same target.
 */
using System;
using Fentera.Quality;

namespace Fentera.Settings
{
	using Platform = Fentera.Quality.Platform;

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
	public class SettingConsoleOnlyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SettingControllerBindingAttribute : Attribute
	{
	}

	/// <summary>
	/// Valid on fields and enums only, like the name, option name, restart, shader model and
	/// serialize-as attributes. Flag attributes that also accept classes can mark a whole settings
	/// class, as DisplaySettings is marked PC-only.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = true)]
	public class SettingDescriptionAttribute : Attribute
	{
		string m_description;

		public SettingDescriptionAttribute(string a_description)
		{
			m_description = a_description;
		}

		public string GetDescription()
		{
			return m_description;
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
	public class SettingDisableBackgroundAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
	public class SettingDisabledAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SettingDontSaveInEditorAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SettingDontSaveOrLoadAttribute : Attribute
	{
	}

	/// <summary>
	/// Bounds are stored as given; the integer version below is used with 0 and 100 on the audio
	/// volumes and on gamma.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SettingFloatRangeAttribute : Attribute
	{
		float m_min;
		float m_max;

		public SettingFloatRangeAttribute(float a_min, float a_max)
		{
			m_min = a_min;
			m_max = a_max;
		}

		public float GetMin()
		{
			return m_min;
		}

		public float GetMax()
		{
			return m_max;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SettingIntRangeAttribute : Attribute
	{
		int m_min;
		int m_max;

		public SettingIntRangeAttribute(int a_min, int a_max)
		{
			m_min = a_min;
			m_max = a_max;
		}

		public int GetMin()
		{
			return m_min;
		}

		public int GetMax()
		{
			return m_max;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SettingKBMBindingAttribute : Attribute
	{
	}

	/// <summary>
	/// Holds a setting's display key; the settings models pass identifier strings here rather than
	/// readable text.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = true)]
	public class SettingNameAttribute : Attribute
	{
		string m_name;

		public SettingNameAttribute(string a_name)
		{
			m_name = a_name;
		}

		public string GetName()
		{
			return m_name;
		}
	}

	/// <summary>
	/// Takes any number of keys, one per option; because of params, the keys may be passed singly
	/// or as an array.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = true)]
	public class SettingOptionNamesAttribute : Attribute
	{
		string[] m_names;

		public SettingOptionNamesAttribute(params string[] a_names)
		{
			m_names = a_names;
		}

		public string[] GetNames()
		{
			return m_names;
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
	public class SettingPCOnlyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true)]
	public class SettingPlatformOnlyAttribute : Attribute
	{
		/// <summary>
		/// With no arguments, Platforms is an empty array, not null.
		/// </summary>
		public SettingPlatformOnlyAttribute(params Platform[] a_platforms)
		{
			Platforms = a_platforms;
		}

		public Platform[] Platforms { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = true)]
	public class SettingRequiresRestartAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = true)]
	public class SettingRequiresShaderModelAttribute : Attribute
	{
		int m_shaderModel;

		public SettingRequiresShaderModelAttribute(int a_shaderModel)
		{
			m_shaderModel = a_shaderModel;
		}

		public int GetShaderModel()
		{
			return m_shaderModel;
		}
	}

	/// <summary>
	/// Used on DisplaySettings.RefreshRate, just as the resolution marker below is used on
	/// Resolution.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SettingRerfeshRateAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SettingResolutionAttribute : Attribute
	{
	}

	/// <summary>
	/// Stores one key string, which GetKey returns unchanged.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = true)]
	public class SettingSerializeAsAttribute : Attribute
	{
		string m_key;

		public SettingSerializeAsAttribute(string a_key)
		{
			m_key = a_key;
		}

		public string GetKey()
		{
			return m_key;
		}
	}

	/// <summary>
	/// Marks fields such as the volumes, Vibration and ConfineCursorToWindow.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SettingStoredInProfileAttribute : Attribute
	{
	}
}
