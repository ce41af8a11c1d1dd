/*
 * Captures the game view to PNG files, either as a single screenshot or as a numbered frame
 * sequence, through one self-creating MonoBehaviour. StartRecording fixes the game clock with
 * Time.captureFramerate. Update then writes one file per frame into a folder named after the start
 * time, until StopRecording frees the clock. Screenshot hides the UI through UIDisabler when
 * DisableUIOnRecord is set and turns off temporal anti-aliasing and chromatic aberration on the
 * active camera; a coroutine restores both a few frames later. Effect disabling is counted, so
 * each DisableImageEffects needs exactly one matching EnableImageEffects.
 */
using Fentera.Cameras;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Rendering;
using UnityStandardAssets.CinematicEffects;

namespace Fentera.ScreenRecorder
{
    public partial class ScreenRecorder : MonoBehaviour
    {
        const string k_screenRecorderWindowName = "ScreenRecorder";
        static ScreenRecorder s_instance;

        public static ScreenRecorder Instance
        {
            get
            {
                // When no recorder exists, one is made on demand on a new object flagged DontSave,
                // so it is never written into a scene.
                if (s_instance == null)
                {
                    GameObject go = new GameObject("Screen Recorder");
                    go.hideFlags = HideFlags.DontSave;
                    s_instance = go.AddComponent<ScreenRecorder>();
                }

                return s_instance;
            }
            private set
            {
                s_instance = value;
            }
        }

        [SerializeField]
        public bool m_recordOnStart = false;
		
        [SerializeField, Range(1, 60)]
		int m_frameRate = 30;
		public int FrameRate
		{
			get { return m_frameRate; }
			set { m_frameRate = value; }
		}
		
        [SerializeField, Range(1, 4)]
		public int m_superSampling = 1;
		public int SuperSampling
		{
			get { return m_superSampling; }
			set { m_superSampling = value; }
		}

        [SerializeField]
        public bool m_disableUIOnRecord = true;
        public bool DisableUIOnRecord
        {
            get { return m_disableUIOnRecord; }
            set { m_disableUIOnRecord = value; }
        }

        [SerializeField]
        public bool m_enableMegaResolution = true;
        public bool EnableMegaResolution
        {
            get { return m_enableMegaResolution; }
            set { m_enableMegaResolution = value; }
        }

        public bool IsRecording { get; private set; }

        Camera m_imageEffectCamera = null;
        bool   m_originalTAAState = false;
        bool   m_originalChromaticAberrationState = false;
        int    m_imageEffectsDisableCount = 0;

		public int		FrameCount { get; private set; }
		public string	CurrentRecordingName { get; private set; }

        private void Awake()
        {
            // A second recorder removes its own component and leaves the first one as the
            // instance.
            if (s_instance != null && s_instance != this)
            {
                Destroy(this);
                return;
            }

            s_instance = this;

            if (Application.isPlaying)
            {
                DontDestroyOnLoad(this);
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

		public void StartRecording()
		{
			// A second start while recording is ignored, so the running recording keeps its folder
			// name and frame counter.
			if(IsRecording)
			{
				return;
			}
			
			DisableUI();
			
			// Time parts are not zero-padded, so 9:05:07 gives 9.5.7; two starts within the same
			// second get the same folder.
			CurrentRecordingName = "" + DateTime.Now.Hour + "." + DateTime.Now.Minute + "." + DateTime.Now.Second + "-" + DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year;
			Debug.Log("Starting new recording: " + CurrentRecordingName);

			Directory.CreateDirectory("Captures/" + CurrentRecordingName);
			
			// With captureFramerate set, each rendered frame advances game time by a fixed
			// 1/m_frameRate seconds whatever the real frame time, so at 30 one second of play
			// gives 30 frames.
			Time.captureFramerate = m_frameRate;
			// Starting at -1 makes Update skip two frames before the first write: the counter goes
			// -1, 0, then 1, and the first file is frame0001.
			FrameCount = -1;
			
			IsRecording = true;
		}
		
		public void Screenshot(bool a_doMegaResolution = false)
		{
			if (!Directory.Exists("Screenshots/"))
			{
				Directory.CreateDirectory("Screenshots/");
			}

			string file = "Screenshots/" + DateTime.Now.Hour + "." + DateTime.Now.Minute + "." + DateTime.Now.Second + "-" + DateTime.Now.Day + "." + DateTime.Now.Month + "." + DateTime.Now.Year + ".png";

            // UI and effects are turned off before the capture is requested, since ScreenCapture
            // takes the image when the frame finishes rendering, not at this call.
            DisableUI();
            DisableImageEffects();

            // m_superSampling multiplies the output size; at 2, a 1920x1080 view is saved as
            // 3840x2160.
            ScreenCapture.CaptureScreenshot(file, m_superSampling);
            StartCoroutine(TakeScreenShot(file));
		}

        IEnumerator TakeScreenShot(string a_fileName)
        {
            // Waiting for four frame ends keeps the UI and effects off until after the requested
            // capture has been taken.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            EnableUI();
            EnableImageEffects();
        }

		public void StopRecording()
		{
			if(!IsRecording)
			{
				return;
			}

            EnableUI();

			Time.captureFramerate = 0;
			IsRecording = false;
		}

        private void Start()
        {
            if (m_recordOnStart)
            {
                StartRecording();
            }
        }

        private void Update()
        {
            if (IsRecording)
            {
                // Later frames get four-digit numbers, so frame 12 is frame0012; numbers past 9999
                // simply grow longer.
                if (FrameCount > 0)
                {
                    string fileName = "Captures/" + CurrentRecordingName + "/frame" + FrameCount.ToString("0000") + ".png";
                    ScreenCapture.CaptureScreenshot(fileName, m_superSampling);
                }

                FrameCount += 1;
            }
        }

        private void DisableUI()
        {
            // With DisableUIOnRecord off, both UI helpers do nothing and captures include the UI.
            if (!DisableUIOnRecord)
            {
                return;
            }

            UIDisabler.DisableUI();
        }

        private void EnableUI()
        {
            if (!DisableUIOnRecord)
            {
                return;
            }

            UIDisabler.EnableUI();
        }

        private void DisableImageEffects()
        {
            // Overlapping calls keep the states saved by the first one.
            if (m_imageEffectsDisableCount++ > 0)
            {
                return;
            }

            // Reset first, so a camera that lacks a component saves false rather than a value from
            // an earlier round.
            m_originalTAAState = false;
            m_originalChromaticAberrationState = false;

            // The camera is remembered, so EnableImageEffects restores this same one even if the
            // main camera changes meanwhile.
            m_imageEffectCamera = GetMainCamera();

            if (m_imageEffectCamera)
            {
                TemporalAntiAliasing taa = m_imageEffectCamera.GetComponent<TemporalAntiAliasing>();

                if (taa)
                {
                    m_originalTAAState = taa.enabled;
                    taa.enabled = false;
                }

                Sapphire.PostProcess.HoFUberPostProcessing postProcessing = m_imageEffectCamera.GetComponent<Sapphire.PostProcess.HoFUberPostProcessing>();

                if (postProcessing)
                {
                    m_originalChromaticAberrationState = postProcessing.EnableChromaticAberration;
                    postProcessing.EnableChromaticAberration = false;
                }
            }
        }

        private void EnableImageEffects()
        {
            // Only the last matching call restores the saved states.
            if (--m_imageEffectsDisableCount > 0)
            {
                return;
            }

            // If no camera was found or it has since been destroyed, there is nothing to restore;
            // the counter is already back at zero.
            if (!m_imageEffectCamera)
            {
                return;
            }

            TemporalAntiAliasing taa = m_imageEffectCamera.GetComponent<TemporalAntiAliasing>();

            if (taa)
            {
                taa.enabled = m_originalTAAState;
            }

            Sapphire.PostProcess.HoFUberPostProcessing postProcessing = m_imageEffectCamera.GetComponent<Sapphire.PostProcess.HoFUberPostProcessing>();

            if (postProcessing)
            {
                postProcessing.EnableChromaticAberration = m_originalChromaticAberrationState;
            }
        }

        private static Camera GetMainCamera()
        {
            // Prefers Camera.main, then the player camera, then the 3D UI camera, and returns null
            // when none exists.
            if (Camera.main)
            {
                return Camera.main;
            }

            if (PlayerCamera.Instance)
            {
                return PlayerCamera.Instance.GetComponent<Camera>();
            }

            if (UICamera3D.Instance)
            {
                return UICamera3D.Instance.GetComponent<Camera>();
            }

            return null;
        }
    }
}
