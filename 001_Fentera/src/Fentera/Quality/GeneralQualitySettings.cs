using System;
using Fentera.Graphics;
using Fentera.Settings;
using UnityEngine;

namespace Fentera.Quality
{
	/// <summary>
	/// The general graphics quality: how far shadows reach and whether the detail objects that low
	/// quality leaves out are shown.
	/// </summary>
	[Serializable]
	public class GeneralQualitySettings : BaseSettings
	{
		public override string Name
		{
			get { return "GeneralQualitySettings"; }
		}

		public override string Icon
		{
			get { return "gui_settings_graphics_icon"; }
		}

		[SettingName("ShadowDistance"), SettingFloatRange(0.0f, 300.0f)]
		public float ShadowDistance = 150.0f;

		[SettingName("HighDetailObjects")]
		public bool HighDetailObjects = true;

		public override void OnApply()
		{
			QualitySettings.shadowDistance = ShadowDistance;

			LowQualityObjectManager[] managers = UnityEngine.Object.FindObjectsOfType<LowQualityObjectManager>();
			for (int i = 0; i < managers.Length; i++)
			{
				if (HighDetailObjects)
				{
					managers[i].EnableAll();
				}
				else
				{
					managers[i].DisableAll();
				}
			}
		}
	}
}
