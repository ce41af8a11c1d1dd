using System;
using Fentera.Settings;
using UnityEngine;

namespace Fentera.Quality
{
	/// <summary>
	/// Owns the graphics quality settings: the default levels to pick from, the current general and
	/// camera settings, which level they match, and saving and applying them.
	/// </summary>
	public class QualitySettingsManager : MonoBehaviour, IGlobalSingleton
	{
		private const string k_prefsPrefix = "QualitySettings.";

		[SerializeField]
		private QualityLevel[] m_defaultQualityLevels = new QualityLevel[0];

		/// <summary>
		/// The level used on a first run, before anything was saved.
		/// </summary>
		[SerializeField]
		private int m_defaultQualityLevelIndex = 0;

		private readonly GeneralQualitySettings m_generalSettings = new GeneralQualitySettings();
		private readonly CameraQualitySettings m_cameraSettings = new CameraQualitySettings();
		private int m_currentQualityLevelIndex = -1;

		public static QualitySettingsManager Instance { get; private set; }

		public bool HasInstance
		{
			get { return Instance != null; }
		}

		public QualityLevel[] DefaultQualityLevels
		{
			get { return m_defaultQualityLevels; }
		}

		/// <summary>
		/// The default level the current settings match; -1 when they match none (custom).
		/// </summary>
		public int CurrentQualityLevelIndex
		{
			get { return m_currentQualityLevelIndex; }
		}

		public GeneralQualitySettings GeneralSettings
		{
			get { return m_generalSettings; }
		}

		public CameraQualitySettings CameraSettings
		{
			get { return m_cameraSettings; }
		}

		/// <summary>
		/// The platform the game runs on.
		/// </summary>
		public static Platform GetPlatform()
		{
			switch (Application.platform)
			{
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
					return Platform.Mac;
				case RuntimePlatform.LinuxEditor:
				case RuntimePlatform.LinuxPlayer:
					return Platform.Linux;
				case RuntimePlatform.PS4:
					return Platform.PS4;
				case RuntimePlatform.XboxOne:
					return Platform.XboxOne;
				case RuntimePlatform.Switch:
					return Platform.Switch;
				default:
					return Platform.Windows;
			}
		}

		private void Awake()
		{
			Instance = this;

			if (m_defaultQualityLevels != null && m_defaultQualityLevelIndex >= 0 && m_defaultQualityLevelIndex < m_defaultQualityLevels.Length)
			{
				SetQualityLevelDefaultSettings(m_defaultQualityLevels[m_defaultQualityLevelIndex], false, false);
			}

			SettingsManager.LoadFromPrefs(m_generalSettings, k_prefsPrefix);
			SettingsManager.LoadFromPrefs(m_cameraSettings, k_prefsPrefix);
			m_generalSettings.PostLoad();
			m_cameraSettings.PostLoad();

			QualityLevelChanged();
		}

		private void Start()
		{
			ApplyCurrentQualitySettings(false);
		}

		private void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}

		/// <summary>
		/// Takes over the level's settings as the current ones; a_apply applies them, a_save also
		/// stores them.
		/// </summary>
		public void SetQualityLevelDefaultSettings(QualityLevel a_qualityLevel, bool a_apply, bool a_save)
		{
			if (a_qualityLevel == null)
			{
				return;
			}

			if (a_qualityLevel.GeneralSettings != null)
			{
				m_generalSettings.Copy(a_qualityLevel.GeneralSettings);
			}

			if (a_qualityLevel.CameraSettings != null)
			{
				m_cameraSettings.Copy(a_qualityLevel.CameraSettings);
			}

			m_currentQualityLevelIndex = Array.IndexOf(m_defaultQualityLevels, a_qualityLevel);

			if (a_apply)
			{
				ApplyCurrentQualitySettings(a_save);
			}
			else if (a_save)
			{
				Save();
			}
		}

		/// <summary>
		/// Finds again which default level the current settings match, after they were edited.
		/// </summary>
		public void QualityLevelChanged()
		{
			m_currentQualityLevelIndex = -1;

			if (m_defaultQualityLevels == null)
			{
				return;
			}

			for (int i = 0; i < m_defaultQualityLevels.Length; i++)
			{
				QualityLevel level = m_defaultQualityLevels[i];
				if (level != null && FieldsEqual(level.GeneralSettings, m_generalSettings) && FieldsEqual(level.CameraSettings, m_cameraSettings))
				{
					m_currentQualityLevelIndex = i;
					return;
				}
			}
		}

		/// <summary>
		/// Applies the current settings; with a_save they are stored for the next run too.
		/// </summary>
		public void ApplyCurrentQualitySettings(bool a_save)
		{
			try
			{
				m_generalSettings.OnApply();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			try
			{
				m_cameraSettings.OnApply();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			if (a_save)
			{
				Save();
			}
		}

		private void Save()
		{
			SettingsManager.SaveToPrefs(m_generalSettings, k_prefsPrefix);
			SettingsManager.SaveToPrefs(m_cameraSettings, k_prefsPrefix);
		}

		private static bool FieldsEqual(BaseSettings a_first, BaseSettings a_second)
		{
			if (a_first == null || a_second == null || a_first.GetType() != a_second.GetType())
			{
				return false;
			}

			foreach (System.Reflection.FieldInfo field in a_first.GetType().GetFields())
			{
				if (!Equals(field.GetValue(a_first), field.GetValue(a_second)))
				{
					return false;
				}
			}

			return true;
		}
	}
}
