using System;
using Fentera.Settings;
using UnityEngine;

namespace Fentera.Quality
{
	/// <summary>
	/// The player camera's effects that quality can turn off.
	/// </summary>
	[Serializable]
	public class CameraQualitySettings : BaseSettings
	{
		public override string Name
		{
			get { return "CameraQualitySettings"; }
		}

		public override string Icon
		{
			get { return "gui_settings_graphics_icon"; }
		}

		[SettingName("DepthOfField")]
		public bool DepthOfField = true;

		/// <summary>
		/// Nothing happens until the player camera exists; it is applied again on the next apply.
		/// </summary>
		public override void OnApply()
		{
			Fentera.Cameras.PlayerCamera playerCamera = Fentera.Cameras.PlayerCamera.Instance;
			if (playerCamera == null)
			{
				return;
			}

			UnityStandardAssets.CinematicEffects.DepthOfField depthOfField = playerCamera.GetComponent<UnityStandardAssets.CinematicEffects.DepthOfField>();
			if (depthOfField != null)
			{
				depthOfField.enabled = DepthOfField;
			}
		}
	}
}
