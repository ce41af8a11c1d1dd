/*
 * Runs the in-game bug reporting window as a small state machine. Start shows a corner button,
 * CreateReport shows a centred window with a form tab and a tab listing known issues, and
 * Submitting shows a label while the upload runs. Opening the window, by the button or by holding
 * the right stick button for over a second, saves and then pauses input, game time scale and
 * cursor visibility, and each way of closing it restores them. Submit runs the ReportBug
 * coroutine, which screenshots the game, builds a BugReport and sends it through this component's
 * own upload service; that service's success or failure events reset the form.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Fentera.Quality;
using Fentera.Settings;
using InControl;

namespace Fentera.BugReporter
{
    public class BugReporterGUI : MonoBehaviour
    {
        /// <summary>
        /// A separate instance from the one BugReporter gives its helper. Awake subscribes to its
        /// events and OnDestroy unsubscribes.
        /// </summary>
        private IBugReporterService m_bugReporter = new S3BugReportService();

        private enum GUIState
        {
            Start,
            CreateReport,
            Submitting,
            Disabled
        }

        /// <summary>
        /// Defaults to Start. Disabled draws nothing while ReportBug waits to take the screenshot.
        /// </summary>
        private GUIState m_state;

        private Rect m_windowRect;
        private GUISkin m_skin;

        private string m_reportTitle = string.Empty;
        private string m_reportDescription = string.Empty;
        /// <summary>
        /// Backed by PlayerPrefs, so the address survives restarts. DrawReportWindow assigns it on
        /// every GUI pass that shows the form, which writes PlayerPrefs each time.
        /// </summary>
        private string UserEmail { 
            get{
                return PlayerPrefs.GetString("BugReporter.UserEmail");
            }
            set
            {
                PlayerPrefs.SetString("BugReporter.UserEmail", value);
            }
        }

        /// <summary>
        /// Set only when Submit is pressed, and each one turns the matching label red. They stay
        /// set until the next Submit.
        /// </summary>
        private bool m_errorTitle;
        private bool m_errorDescription;
        private bool m_errorEmail;

        /// <summary>
        /// Track a right stick button hold. m_buttonDown starts at the press and is cleared by any
        /// left stick activity or by release. m_buttonDownTime sums the seconds held.
        /// </summary>
        private bool m_buttonDown;
        private float m_buttonDownTime;

        private void Awake()
        {
            m_bugReporter.OnReportSucceeded += OnReportSucceeded;
            m_bugReporter.OnReportFailed += OnReportFailed;

            m_skin = Resources.Load("Skin_Editor_Skin_Scene") as GUISkin;

            // Fetches the known-issues list once when the component wakes. The View Existing Bugs
            // tab reads ExistingBugReportManager.Instance.Issues as it fills.
            StartCoroutine(ExistingBugReportManager.Instance.GetLatestExistingBugs());
        }

        private void OnDestroy()
        {
            m_bugReporter.OnReportSucceeded -= OnReportSucceeded;
            m_bugReporter.OnReportFailed -= OnReportFailed;
        }

        private void OnGUI()
        {
            switch (m_state)
            {
                case GUIState.Start:
                {
                    if (GUI.Button(new Rect(Screen.width - 75, 0, 75, 25), "Report Bug"))
                    {
                        m_state = GUIState.CreateReport;
                        // Opening by the button always starts on the Create New Bug tab.
                        m_currentlySelectedMenu = 0;
                        CacheStateAndPause();
                    }
                }
                    break;
                case GUIState.CreateReport:
                {
                    const float c_windowPadding = 20;
                    const float c_maxWidth = 600;
                    const float c_maxHeight = 500;

                    // The window is at most 600x500, with 20 pixels kept free on each side.
                    // Example: on 1920x1080 it is 600x500 at (660, 290), and on a 500-pixel-wide
                    // screen the width becomes 460.
                    float width = Mathf.Min(c_maxWidth, (Screen.width - c_windowPadding * 2));
                    float height = Mathf.Min(c_maxHeight, (Screen.height - c_windowPadding * 2));

                    m_windowRect = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
                
                    if (m_skin != null)
                    {
                        GUI.skin = m_skin;
                    }

                    // Window ID 1, filled by DrawReportWindow on each GUI pass.
                    GUILayout.Window(1, m_windowRect, DrawReportWindow, "Bug Reporter");

                    break;
                }
                case GUIState.Submitting:
                {
                    GUI.Label(new Rect(Screen.width - 75, 0, 75, 25), "Submitting");

                    break;
                }
                    case GUIState.Disabled:
                    break;
            }

            // Reset so the custom skin does not carry over into other OnGUI code drawn later.
            GUI.skin = null;
        }

        private void Update()
        {
            if (InputManager.ActiveDevice.RightStickButton.WasPressed)
            {
                m_buttonDown = true;
                m_buttonDownTime = 0.0f;
            }
            if (InputManager.ActiveDevice.RightStickButton.IsPressed)
            {
                // Unscaled time, so the hold is measured even while Time.timeScale is zero.
                m_buttonDownTime += Time.unscaledDeltaTime;
            }

            if (m_buttonDown)
            {
                // Any left stick button activity cancels the hold, so pressing both sticks
                // together never toggles the window.
                if (InputManager.ActiveDevice.LeftStickButton.WasPressed || InputManager.ActiveDevice.LeftStickButton.WasReleased || InputManager.ActiveDevice.LeftStickButton.IsPressed)
                {
                    m_buttonDown = false;
                }
            }

            // Toggles between Start and CreateReport once per hold. Holding for 1.2 seconds
            // switches in the frame the total passes 1.0, then m_buttonDown is cleared, so nothing
            // more happens until the button is released and pressed again. In Submitting or
            // Disabled the hold does nothing.
            if (InputManager.ActiveDevice.RightStickButton.IsPressed && m_buttonDown && m_buttonDownTime > 1.0f)
            {
                if (m_state == GUIState.Start)
                {
                    m_state = GUIState.CreateReport;
                    CacheStateAndPause();
                }
                else if (m_state == GUIState.CreateReport)
                {
                    m_state = GUIState.Start;
                    m_currentlySelectedMenu = 0;
                    RestoreState();
                }

                m_buttonDown = false;
                m_buttonDownTime = 0.0f;
            }

            if (InputManager.ActiveDevice.RightStickButton.WasReleased)
            {
                m_buttonDown = false;
                m_buttonDownTime = 0.0f;
            }
        }

        //-------------------------------------------------------
        private IEnumerator ReportBug()
        {
            m_state = GUIState.Disabled;

            // Wait until we have drawn the frame, so that we get picture without any resolution window.
            yield return new WaitForEndOfFrame();

            // Ticks of the current time give each screenshot a distinct file name.
            var screenshotName = "BugReportScreenshot_" + DateTime.Now.Ticks + ".png";
            var screenshotPath = Path.Combine(Application.persistentDataPath, screenshotName);
            ScreenCapture.CaptureScreenshot(screenshotPath);

            m_state = GUIState.Submitting;

            // Input, time scale and cursor are given back before the upload starts, so the game
            // resumes while Submitting is shown.
            RestoreState();

            var report = new BugReport
            {
                UserData = BugReporterUtils.GetUserData(),
                LogPath = BugReporterUtils.GetLogPath(),
                ScreenshotPath = screenshotPath,
                SaveFilePath = BugReporterUtils.GetSaveFilePath(),
                Title = m_reportTitle,
                Description = m_reportDescription,
                Email = UserEmail,
                Type = BugReportType.UserGenerated
            };

            // We need to wait for the screenshot to finish writing.
            while (!File.Exists(screenshotPath))
            {
                // Polls every half second, and the report is submitted only once the file exists.
                yield return new WaitForSeconds(.5f);
            }

            // The service receives this MonoBehaviour before each submission, as it also does from
            // the helper.
            m_bugReporter.Initialize(this);
            m_bugReporter.SubmitBug(report);
        }

        //-------------------------------------------------------
        private void OnReportSucceeded()
        {
            // Returns to Start and clears the title and description. The email stays in
            // PlayerPrefs.
            m_state = GUIState.Start;

            m_reportTitle = string.Empty;
            m_reportDescription = string.Empty;
        }

        //-------------------------------------------------------
        private void OnReportFailed()
        {
            // A failed upload resets the form the same way as a success, so the typed report is
            // discarded.
            OnReportSucceeded();
        }

        //-------------------------------------------------------
        private void DrawReportWindow(int windowID)
        {
            // Tab 0 is the report form and tab 1 the known-issues list. The returned index
            // persists in m_currentlySelectedMenu between GUI passes.
            m_currentlySelectedMenu = GUILayout.Toolbar(m_currentlySelectedMenu, new[] {"Create New Bug", "View Existing Bugs"});

            if(m_currentlySelectedMenu == 0)
            {
                m_scrollPositionCreateTab = GUILayout.BeginScrollView(m_scrollPositionCreateTab);

                GUILayout.BeginVertical();

                GUI.color = (m_errorTitle) ? Color.red : Color.white;
                GUILayout.Label("Title");
                GUI.color = Color.white;
                m_reportTitle = GUILayout.TextField(m_reportTitle);

                GUI.color = (m_errorDescription) ? Color.red : Color.white;
                GUILayout.Label("Description");
                GUI.color = Color.white;
                m_reportDescription = GUILayout.TextArea(m_reportDescription, GUILayout.MinHeight(200));

                GUI.color = (m_errorEmail) ? Color.red : Color.white;
                GUILayout.Label("Email Address");
                GUI.color = Color.white;
                UserEmail = GUILayout.TextField(UserEmail);

                GUILayout.FlexibleSpace();

                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                GUILayout.Label("A screenshot and information about your computer will also be submited");
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();

                if (GUILayout.Button("Submit"))
                {
                    // Each empty field is flagged separately. ReportBug starts only when all three
                    // are non-empty.
                    m_errorTitle = string.IsNullOrEmpty(m_reportTitle);
                    m_errorDescription = string.IsNullOrEmpty(m_reportDescription);
                    m_errorEmail = string.IsNullOrEmpty(UserEmail);

                    if(!m_errorTitle && !m_errorDescription && !m_errorEmail)
                    {
                        StartCoroutine(ReportBug());
                    }    
                }

                if (GUILayout.Button("Cancel"))
                {
                    m_state = GUIState.Start;
                    // Cancel leaves the typed title and description in place for the next opening.
                    RestoreState();
                }

                GUILayout.EndHorizontal();

                GUILayout.EndVertical();

                GUILayout.EndScrollView();
            }
            else if(m_currentlySelectedMenu == 1)
            {
                m_scrollPositionExistingTab = GUILayout.BeginScrollView(m_scrollPositionExistingTab);

                GUILayout.BeginVertical();

                if(ExistingBugReportManager.Instance.Issues == null || ExistingBugReportManager.Instance.Issues.Count == 0)
                {
                    GUILayout.FlexibleSpace();

                    GUILayout.BeginHorizontal();

                    GUILayout.FlexibleSpace();

                    GUILayout.Label("There are currently no know major bugs in this build");

                    GUILayout.FlexibleSpace();

                    GUILayout.EndHorizontal();

                    GUILayout.FlexibleSpace();
                }
                else
                {
                    for(int i = 0; i < ExistingBugReportManager.Instance.Issues.Count; i++)
                    {
                        // Negative space pulls consecutive rows together. The first row has
                        // nothing above it to overlap.
                        if(i > 0)
                        {
                            GUILayout.Space(-10);
                        }

                        // Even and odd rows use two named styles from the active skin for
                        // alternating backgrounds.
                        if (i % 2 == 0)
                        {
                            GUILayout.BeginVertical("CN EntryBackEven", GUILayout.MaxHeight(20));
                        }
                        else
                        {
                            GUILayout.BeginVertical("CN EntryBackOdd", GUILayout.MaxHeight(20));
                        }
                        
                        GUILayout.FlexibleSpace();
                        
                        GUILayout.BeginHorizontal();
                        GUILayout.Label(ExistingBugReportManager.Instance.Issues[i].Title);
                        GUILayout.EndHorizontal();
                        
                        GUILayout.FlexibleSpace();
                        
                        GUILayout.EndVertical();
                    }
                }

                GUILayout.EndVertical();

                GUILayout.EndScrollView();

                GUILayout.BeginHorizontal();

                GUILayout.FlexibleSpace();

                if(GUILayout.Button("Close"))
                {
                    m_state = GUIState.Start;
                    RestoreState();
                }

                GUILayout.EndHorizontal();
            }
        }

        //-------------------------------------------------------
        private bool m_cachedInputEnabled;
        /// <summary>
        /// Hold the values saved by the last CacheStateAndPause, and RestoreState writes them back.
        /// </summary>
        private float m_cachedTimescale;
        private bool m_cachedCursorState;

        //-------------------------------------------------------
        private void CacheStateAndPause()
        {
            // Disabling the InControl InputManager stops game input while the window is open. Its
            // previous enabled flag is saved, so a manager that was already disabled stays
            // disabled after restore.
            InputManager im = InputManager.Instance;
            if (im != null)
            {
                m_cachedInputEnabled = im.enabled;
                im.enabled = false;
            }

            if (Game.Instance)
            {
                m_cachedTimescale = Game.Instance.TimeScale;
                // A time scale of 0 pauses the game, and the value from before the pause is saved
                // for RestoreState.
                Game.Instance.TimeScale = 0;
            }

            m_cachedCursorState = Cursor.visible;
            // The cursor is shown so the form can be used with a mouse.
            Cursor.visible = true;
        }

        //-------------------------------------------------------
        private void RestoreState()
        {
            // Each part is restored only when its owner exists, mirroring the checks in
            // CacheStateAndPause.
            InputManager im = InputManager.Instance;
            if (im != null)
            {
                im.enabled = m_cachedInputEnabled;
            }

            if (Game.Instance)
            {
                Game.Instance.TimeScale = m_cachedTimescale;
            }

            Cursor.visible = m_cachedCursorState;
        }

        #region Existing Issues

        /// <summary>
        /// 0 selects the form tab and 1 the known-issues tab.
        /// </summary>
        private int m_currentlySelectedMenu = 0;
        /// <summary>
        /// Each tab keeps its own scroll position across frames.
        /// </summary>
        private Vector3 m_scrollPositionCreateTab = Vector3.zero;
        private Vector3 m_scrollPositionExistingTab = Vector3.zero;

        #endregion
        }
}
