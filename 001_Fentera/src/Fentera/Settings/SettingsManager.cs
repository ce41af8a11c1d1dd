using System;
using System.Reflection;
using Fentera.Settings.Models;
using UnityEngine;

namespace Fentera.Settings
{
	/// <summary>
	/// Owns the player's gameplay, control, audio and display settings: sets their defaults, loads
	/// and saves them between runs, and applies them.
	/// </summary>
	public class SettingsManager : MonoBehaviour, IGlobalSingleton
	{
		private const string k_prefsPrefix = "Settings.";

		private readonly GeneralSettings m_generalSettings = new GeneralSettings();
		private readonly ControlSettings m_controlSettings = new ControlSettings();
		private readonly Models.AudioSettings m_audioSettings = new Models.AudioSettings();
		private readonly DisplaySettings m_displaySettings = new DisplaySettings();

		public static SettingsManager Instance { get; private set; }

		public bool HasInstance
		{
			get { return Instance != null; }
		}

		public GeneralSettings GeneralSettings
		{
			get { return m_generalSettings; }
		}

		public ControlSettings ControlSettings
		{
			get { return m_controlSettings; }
		}

		public Models.AudioSettings AudioSettings
		{
			get { return m_audioSettings; }
		}

		public DisplaySettings DisplaySettings
		{
			get { return m_displaySettings; }
		}

		private BaseSettings[] AllSettings
		{
			get { return new BaseSettings[] { m_generalSettings, m_controlSettings, m_audioSettings, m_displaySettings }; }
		}

		/// <summary>
		/// Defaults first, then whatever was saved on top, then each settings' post-load fix-ups.
		/// </summary>
		private void Awake()
		{
			Instance = this;

			BaseSettings[] allSettings = AllSettings;
			for (int i = 0; i < allSettings.Length; i++)
			{
				allSettings[i].InitializeDefaultSettings();
				LoadFromPrefs(allSettings[i], k_prefsPrefix);
				allSettings[i].PostLoad();
			}
		}

		private void Start()
		{
			ApplyCurrentSettings(false);
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Applies every settings page; with a_save they are stored for the next run too. A page that
		/// fails to apply is logged and the others still apply.
		/// </summary>
		public void ApplyCurrentSettings(bool a_save)
		{
			BaseSettings[] allSettings = AllSettings;
			for (int i = 0; i < allSettings.Length; i++)
			{
				try
				{
					allSettings[i].OnApply();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}

			if (a_save)
			{
				for (int i = 0; i < allSettings.Length; i++)
				{
					SaveToPrefs(allSettings[i], k_prefsPrefix);
				}
			}
		}

		/// <summary>
		/// Stores each saveable field (bool, int, float or enum) under the prefix, the settings type
		/// and the field's serialize-as key or name.
		/// </summary>
		internal static void SaveToPrefs(BaseSettings a_settings, string a_prefix)
		{
			FieldInfo[] fields = a_settings.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];
				if (!IsSaved(field))
				{
					continue;
				}

				string key = GetPrefsKey(a_settings, field, a_prefix);
				object value = field.GetValue(a_settings);

				if (field.FieldType == typeof(bool))
				{
					PlayerPrefs.SetInt(key, (bool)value ? 1 : 0);
				}
				else if (field.FieldType == typeof(int))
				{
					PlayerPrefs.SetInt(key, (int)value);
				}
				else if (field.FieldType == typeof(float))
				{
					PlayerPrefs.SetFloat(key, (float)value);
				}
				else if (field.FieldType.IsEnum)
				{
					PlayerPrefs.SetInt(key, Convert.ToInt32(value));
				}
			}
		}

		/// <summary>
		/// Reads back what SaveToPrefs stored; fields never saved keep their current value.
		/// </summary>
		internal static void LoadFromPrefs(BaseSettings a_settings, string a_prefix)
		{
			FieldInfo[] fields = a_settings.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];
				if (!IsSaved(field))
				{
					continue;
				}

				string key = GetPrefsKey(a_settings, field, a_prefix);
				if (!PlayerPrefs.HasKey(key))
				{
					continue;
				}

				if (field.FieldType == typeof(bool))
				{
					field.SetValue(a_settings, PlayerPrefs.GetInt(key) != 0);
				}
				else if (field.FieldType == typeof(int))
				{
					field.SetValue(a_settings, PlayerPrefs.GetInt(key));
				}
				else if (field.FieldType == typeof(float))
				{
					field.SetValue(a_settings, PlayerPrefs.GetFloat(key));
				}
				else if (field.FieldType.IsEnum)
				{
					field.SetValue(a_settings, Enum.ToObject(field.FieldType, PlayerPrefs.GetInt(key)));
				}
			}
		}

		private static bool IsSaved(FieldInfo a_field)
		{
			if (SettingsUtils.GetAttribute<SettingDontSaveOrLoadAttribute>(a_field) != null)
			{
				return false;
			}

#if UNITY_EDITOR
			if (SettingsUtils.GetAttribute<SettingDontSaveInEditorAttribute>(a_field) != null)
			{
				return false;
			}
#endif

			Type type = a_field.FieldType;
			return type == typeof(bool) || type == typeof(int) || type == typeof(float) || type.IsEnum;
		}

		private static string GetPrefsKey(BaseSettings a_settings, FieldInfo a_field, string a_prefix)
		{
			SettingSerializeAsAttribute serializeAs = SettingsUtils.GetAttribute<SettingSerializeAsAttribute>(a_field);
			string name = serializeAs != null ? serializeAs.GetKey() : a_field.Name;
			return a_prefix + a_settings.GetType().Name + "." + name;
		}
	}
}
