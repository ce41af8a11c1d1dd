using System.Reflection;
using Fentera.UI;

namespace Fentera.ScreenRecorder
{
    public partial class ScreenRecorder
    {
        /// <summary>
        /// The debug menu's tab for the recorder: start and stop a recording, a screenshot, and the
        /// recorder's settings. The recorder is made the first time the tab is shown.
        /// </summary>
        [DebugWindow(k_screenRecorderWindowName)]
        private class ScreenRecorderWindow : BaseDebugWindow
        {
            /// <summary>
            /// The bounds of the fields' Range attributes. The values are the recorder's own, so
            /// they are not saved with the debug menu's.
            /// </summary>
            [DebugRange(1, 60, 1), DebugDontSaveOrLoad]
            public static int FrameRate
            {
                get { return Instance.FrameRate; }
                set { Instance.FrameRate = value; }
            }

            [DebugRange(1, 4, 1), DebugDontSaveOrLoad]
            public static int SuperSampling
            {
                get { return Instance.SuperSampling; }
                set { Instance.SuperSampling = value; }
            }

            [DebugDontSaveOrLoad]
            public static bool DisableUIOnRecord
            {
                get { return Instance.DisableUIOnRecord; }
                set { Instance.DisableUIOnRecord = value; }
            }

            [DebugDontSaveOrLoad]
            public static bool EnableMegaResolution
            {
                get { return Instance.EnableMegaResolution; }
                set { Instance.EnableMegaResolution = value; }
            }

            public override void Initialize()
            {
            }

            public override bool IsAvailable()
            {
                return true;
            }

            /// <summary>
            /// The rows are built again every frame the tab is shown, so the recording's name and
            /// frame count follow the recorder.
            /// </summary>
            public override void Update(bool a_isSelected)
            {
                if (a_isSelected)
                {
                    BuildControls();
                }
            }

            public override void OnSelected()
            {
                base.OnSelected();
                BuildControls();
            }

            private void BuildControls()
            {
                ScreenRecorder recorder = Instance;
                string recording = recorder.IsRecording ? recorder.CurrentRecordingName + ", frame " + recorder.FrameCount : string.Empty;

                Controls.Clear();
                Controls.Add(new DynamicDebugMethodControl(new DynamicDebugMethod(recorder.StartRecording, "Start Recording")));
                Controls.Add(new DynamicDebugMethodControl(new DynamicDebugMethod(recorder.StopRecording, "Stop Recording", recording)));
                Controls.Add(new DynamicDebugMethodControl(new DynamicDebugMethod(() => recorder.Screenshot(recorder.EnableMegaResolution), "Screenshot")));
                Controls.Add(new DebugIntValueControl(Value("FrameRate", "Frame Rate")));
                Controls.Add(new DebugIntValueControl(Value("SuperSampling", "Super Sampling")));
                Controls.Add(new DebugBoolValueControl(Value("DisableUIOnRecord", "Disable UI On Record")));
                Controls.Add(new DebugBoolValueControl(Value("EnableMegaResolution", "Enable Mega Resolution")));
            }

            private static DebugValue Value(string a_property, string a_name)
            {
                return new DebugValue(a_name, string.Empty, null, typeof(ScreenRecorderWindow).GetProperty(a_property, BindingFlags.Static | BindingFlags.Public));
            }
        }
    }
}
