/*
 * Sets Unity's vSync count and target frame rate from a requested mode, and can adapt them. When
 * adaptive vsync is on, each Update compares the unscaled frame time with the refresh interval, or
 * twice it for half refresh. Five consecutive slow frames switch to unlocked, and twenty
 * consecutive fast ones restore the requested mode. All state is static, but the adaptive checks
 * run only from a live component's Update. An override flag skips adaptation and puts back a
 * requested Refresh or HalfRefresh mode.
 */
namespace Fentera.Graphics
{
	using UnityEngine;

	public class VsyncManager : MonoBehaviour, IGlobalSingleton
	{
		public enum VSyncMode
		{
			Unlocked,
			Refresh,
			HalfRefresh
		}

		[Debug("Display VSync Stats", "Displays stats relating to adaptive vsync")]
		[DebugCategory("Options")]
		public static bool DisplayStats { get; set; }

		private static VsyncManager s_instance;

		private static bool s_adaptiveVsync;
		/// <summary>
		/// s_mode is the requested mode, and s_currentlyAppliedMode is what was last pushed to
		/// QualitySettings. The two differ while the adaptive fallback has unlocked the frame rate.
		/// </summary>
		private static VSyncMode s_mode = VSyncMode.Refresh;
		private static VSyncMode s_currentlyAppliedMode = VSyncMode.Refresh;

		/// <summary>
		/// Each counter holds a run of consecutive frames. Every measured frame clears the other
		/// counter, and applying any settings clears both.
		/// </summary>
		private static int s_badFrameCount;
		private static int s_goodFrameCount;

		/// <summary>
		/// Counts Update calls made while the applied mode is Unlocked, starting again from zero
		/// each time unlocked settings are applied. It is only displayed.
		/// </summary>
		private static int s_missedFrames;

		/// <summary>
		/// Extra milliseconds allowed on top of the target before a frame counts as slow.
		/// </summary>
		private const float k_timeEpsilon = 0.1f;
		private const int k_requiredBadFramesBeforeModeChange = 5;
		private const int k_requiredGoodFramesBeforeModeChange = 20;

		static VsyncManager ()
		{
			SyncToRefreshOverrride = false;
		}

		public static bool AdaptiveVsync { get { return s_adaptiveVsync; } set { s_adaptiveVsync = value; } }
		/// <summary>
		/// Setting Mode applies its settings at once, which also clears both frame counters.
		/// </summary>
		public static VSyncMode Mode { get { return s_mode; } set { s_mode = value; ApplyVSyncSettings(); } }
		public static bool SyncToRefreshOverrride {get; set;}

		public static void ApplyVSyncSettings()
		{
			switch (Mode)
			{
				case VSyncMode.Unlocked:
					ApplyUnlockedSettings();
					break;
				case VSyncMode.Refresh:
					ApplyRefreshSettings();
					break;
				case VSyncMode.HalfRefresh:
					ApplyHalfRefreshSettings();
					break;
			}
		}

		private static void ApplyUnlockedSettings()
		{
			s_missedFrames = 0;
			s_currentlyAppliedMode = VSyncMode.Unlocked;

			// A vSyncCount of 0 stops waiting for the vertical blank, and a targetFrameRate of -1
			// keeps the platform's default rate.
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = -1;

			s_badFrameCount = 0; 
			s_goodFrameCount = 0;
			Debug.Log("ApplyUnlockedSettings");
		}

		
		private static void ApplyRefreshSettings()
		{
			s_currentlyAppliedMode = VSyncMode.Refresh;

			QualitySettings.vSyncCount = 1;
			Application.targetFrameRate = -1;

			s_badFrameCount = 0;
			s_goodFrameCount = 0;
			Debug.Log("ApplyRefreshSettings");
		}

		private static void ApplyHalfRefreshSettings()
		{
			s_currentlyAppliedMode = VSyncMode.HalfRefresh;
			
			// Waits two vertical blanks per frame, so a 60 Hz display gives 30 fps.
			QualitySettings.vSyncCount = 2;
			Application.targetFrameRate = -1;

			s_badFrameCount = 0;
			s_goodFrameCount = 0;
			Debug.Log("ApplyHalfRefreshSettings");
		}

		int RefreshRate { get { return Screen.currentResolution.refreshRate; } }

		public bool HasInstance { get { return s_instance != null; } }

		void Awake ()
		{
			// The latest instance wins. OnDestroy clears the field only if it still points here,
			// so destroying an older duplicate does not clear a newer one.
			s_instance = this;
		}

		void OnDestroy ()
		{
			if (s_instance == this)
			{
				s_instance = null;
			}
		}


		void Update ()
		{
			// While the override is on, adaptation and missed-frame counting are skipped. A
			// requested Unlocked mode is left as it is.
			if (SyncToRefreshOverrride)
			{
				if (Mode == VSyncMode.Refresh && s_currentlyAppliedMode != VSyncMode.Refresh)
				{
					ApplyRefreshSettings();
				}
				if (Mode == VSyncMode.HalfRefresh && s_currentlyAppliedMode != VSyncMode.HalfRefresh)
				{
					ApplyHalfRefreshSettings();
				}
				return;
			}

			// Counted even when adaptive vsync is off, as long as unlocked settings are applied.
			if (s_currentlyAppliedMode == VSyncMode.Unlocked)
			{
				s_missedFrames++;
			}

			if (AdaptiveVsync == false || Mode == VSyncMode.Unlocked)
			{
				return;
			}

			// At 60 Hz the refresh target is 16.67 ms and the half target is 33.33 ms. A 16.7 ms
			// frame is good (below 16.77), while a 17 ms frame is bad.
			float time = Time.unscaledDeltaTime * 1000.0f;
			float refreshTarget = 1000.0f / RefreshRate;
			float refreshTargetHalf = refreshTarget * 2;

			if (Mode == VSyncMode.Refresh)
			{
				// Frames are still measured against the refresh target while unlocked, which is
				// how twenty fast frames can bring the mode back.
				if (time < refreshTarget + k_timeEpsilon)
				{
					s_goodFrameCount++;
					s_badFrameCount = 0;
				}
				else
				{
					s_badFrameCount++;
					s_goodFrameCount = 0;
				}

				if (s_currentlyAppliedMode != VSyncMode.Refresh && s_goodFrameCount >= k_requiredGoodFramesBeforeModeChange)
				{
					ApplyRefreshSettings();
				}

				// Applying refresh settings on this same frame resets the bad count, so a restore
				// and an unlock cannot both happen in one Update.
				if (s_currentlyAppliedMode != VSyncMode.Unlocked && s_badFrameCount >= k_requiredBadFramesBeforeModeChange)
				{
					ApplyUnlockedSettings();
				}
			}
			else if (Mode == VSyncMode.HalfRefresh)
			{
				// Uses the doubled interval: at 60 Hz a frame is good below 33.43 ms.
				if (time < refreshTargetHalf + k_timeEpsilon)
				{
					s_goodFrameCount++;
					s_badFrameCount = 0;
				}
				else
				{
					s_badFrameCount++;
					s_goodFrameCount = 0;
				}

				if (s_currentlyAppliedMode != VSyncMode.HalfRefresh && s_goodFrameCount >= k_requiredGoodFramesBeforeModeChange)
				{
					ApplyHalfRefreshSettings();
				}

				if (s_currentlyAppliedMode != VSyncMode.Unlocked && s_badFrameCount >= k_requiredBadFramesBeforeModeChange)
				{
					ApplyUnlockedSettings();
				}
			}
		}

		void OnGUI ()
		{
			if(DisplayStats)
			{
				GUILayout.Label("Adaptive Vsync: " + AdaptiveVsync);
				GUILayout.Label("Sync To Refresh Overrride: " + SyncToRefreshOverrride);
				GUILayout.Label("Mode: " + Mode);
				// The target shown follows the applied mode, not the requested one.
				switch (s_currentlyAppliedMode)
				{
					case VSyncMode.Unlocked:
						GUILayout.Label("Target Time: Infinite");
						break;
					case VSyncMode.Refresh:
						GUILayout.Label("Target Time: " + (1000.0f / RefreshRate) + " ms");
						break;
					case VSyncMode.HalfRefresh:
						GUILayout.Label("Target Time: " + (1000.0f / RefreshRate * 2) + " ms");
						break;
					default:
						throw new System.ArgumentOutOfRangeException();
				}
				
				GUILayout.Label("Time: " + (Time.unscaledDeltaTime * 1000.0f) + " ms");
				GUILayout.Label("Good Frame Count: " + s_goodFrameCount);
				GUILayout.Label("Bad Frame Count: " + s_badFrameCount);
				GUILayout.Label("Missed Frame Count: " + s_missedFrames);

				// Reads the engine value directly, so no label appears for a vSyncCount other than
				// 0, 1 or 2.
				if (QualitySettings.vSyncCount == 0)
				{
					GUILayout.Label("Currently Applied Mode: Unlocked");
				}

				if (QualitySettings.vSyncCount == 1)
				{
					GUILayout.Label("Currently Applied Mode: Refresh");
				}

				if (QualitySettings.vSyncCount == 2)
				{
					GUILayout.Label("Currently Applied Mode: Half Refresh");
				}
			}
		}
	}
}
