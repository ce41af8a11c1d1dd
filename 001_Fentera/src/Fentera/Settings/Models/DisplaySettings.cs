/*
 * Holds PC display options and applies them through ResolutionManager and VsyncManager; on
 * consoles, applying does nothing. Resolution and RefreshRate are indices into ResolutionManager's
 * lists, with -1 meaning not chosen yet. PostLoad replaces a loaded resolution index with one from
 * PlayerPrefs unless it is 0 or 1.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using Fentera.UI;
using Fentera.Graphics;
using System.Diagnostics;

namespace Fentera.Settings.Models
{
	[Serializable, SettingPCOnly]
	public class DisplaySettings : BaseSettings
	{
		public DisplaySettings() {}

		public override void OnApply()
        {
			if(SettingsUtils.IsConsole())
			{
				return;
			}

			// With an empty resolution list the resolution step is skipped, but VSync is still
			// applied.
			if(ResolutionManager.Resolutions.Length > 0)
			{
				// If we have not explicitly set the resolution before now, get the max resolution

				if(Resolution == -1)
				{
					Resolution = 0;
				}

				if(RefreshRate == -1)
				{
                    // An unset refresh rate picks the last entry of the supported list.
                    RefreshRate = ResolutionManager.SupportedRerfeshRates.Length - 1;
				}

                // Clamping keeps saved indices valid when the lists shrink; a Resolution of 7 with
                // five entries becomes 4.
                Resolution = Mathf.Clamp(Resolution, 0, ResolutionManager.Resolutions.Length - 1);
                RefreshRate = Mathf.Clamp(RefreshRate, 0, ResolutionManager.SupportedRerfeshRates.Length - 1);

                // SetResolution runs only when width, height, fullscreen or refresh rate differ
                // from the current values, so an unchanged apply leaves the display mode alone.
                if (ResolutionManager.Width != ResolutionManager.Resolutions[Resolution].Width || ResolutionManager.Height != ResolutionManager.Resolutions[Resolution].Height || ResolutionManager.Fullscreen != Fullscreen || ResolutionManager.RefreshRate != ResolutionManager.SupportedRerfeshRates[RefreshRate])
				{
                    ResolutionManager.SetResolution(ResolutionManager.Resolutions[Resolution].Width, ResolutionManager.Resolutions[Resolution].Height, Fullscreen, ResolutionManager.SupportedRerfeshRates[RefreshRate]);
                    UnityEngine.Debug.Log("Setting Resolution to: " + ResolutionManager.Resolutions[Resolution].Width + "x" + ResolutionManager.Resolutions[Resolution].Height + "  " + ResolutionManager.SupportedRerfeshRates[RefreshRate] + "hz");
                }
			}

		   // Off unlocks the frame rate and Half syncs to half the refresh rate. On and Adaptive
		   // both sync to the full rate and differ only in AdaptiveVsync.
		   switch(VSync)
            {
                case VSyncSetting.Off:
				VsyncManager.AdaptiveVsync = false;
				VsyncManager.Mode          = VsyncManager.VSyncMode.Unlocked;
				break;
                case VSyncSetting.Half:
				VsyncManager.AdaptiveVsync = false;
				VsyncManager.Mode          = VsyncManager.VSyncMode.HalfRefresh;
				break;
                case VSyncSetting.Adaptive:
				VsyncManager.AdaptiveVsync = true;
				VsyncManager.Mode          = VsyncManager.VSyncMode.Refresh;
				break;
                case VSyncSetting.On:
				VsyncManager.AdaptiveVsync = false;
				VsyncManager.Mode          = VsyncManager.VSyncMode.Refresh;
				break;
            }
		}

		public override void InitializeDefaultSettings()
		{
			// Under OpenGL Core, the default becomes On instead of Adaptive.
			if(SystemInfo.graphicsDeviceType == GraphicsDeviceType.OpenGLCore)
			{
				VSync = VSyncSetting.On;
			}
		}

        /// <summary>
        /// Only 0 and 1 are kept. Any other index, including a fresh object's -1 or a 2, is
        /// replaced by the PlayerPrefs value.
        /// </summary>
        public override void PostLoad()
		{
			// Resolution is version specific so may not exist.
			if(Resolution != 1 && Resolution != 0)
			{
				//settings *may* not exist - so get the actual resolution selected
                Resolution = ResolutionManager.GetResolutionIndexFromPlayerPrefs();
				UnityEngine.Debug.Log("Got resolution index: " + Resolution + " from playerprefs resolution");
            }
        }

		public override string Name
        {
            get {return "08b180df-693e-4156-b3dc-c993b64a64f3";}
        }

        public override string Icon
        {
            get {return "gui_settings_display_icon";}
        }

        [SettingName("e0841bf7-1c24-4c48-a617-b61deccd59c4"), SettingPCOnly, SettingDontSaveInEditor]
		public bool Fullscreen = true;

        [SettingName("06804159-22a5-441f-b7ab-c6ec56947238"), SettingResolution, SettingPCOnly, SettingDontSaveInEditor]
		public int Resolution = -1;

        [SettingName("b5ac420b-7b40-49b4-be25-4dff0d6f4443"), SettingRerfeshRate, SettingPCOnly]
		public int RefreshRate = -1;

        [SettingName("f00988d1-5c80-4134-925d-cd01988b847a"), SettingPCOnly]
		public VSyncSetting VSync = VSyncSetting.Adaptive;

        [SettingName("f821f67f-82f3-439b-b5b9-38592b82aa94"), SettingIntRange(0, 100), SettingDisableBackground]
		public int GammaAdjustment = 50;
	}
}
