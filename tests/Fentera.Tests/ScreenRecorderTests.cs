using System;
using System.IO;
using System.Linq;
using Fentera.ScreenRecorder;
using UnityEngine;
using Xunit;

namespace Fentera.Tests
{
    /// <summary>
    /// The screen recorder's tab of the debug menu as a player uses it (Data/recorder.input), and the rule of the UI it
    /// hides. The recorder writes under the working directory, a temporary one here.
    /// </summary>
    public class ScreenRecorderTests : EngineTest
    {
        [Fact]
        public void TheTabTakesAScreenshotWithTheUIHiddenAndRecordsNumberedFramesOnce()
        {
            string workingDirectory = Path.Combine(m_dataPath, "work");
            Directory.CreateDirectory(workingDirectory);
            string previousDirectory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(workingDirectory);
            string log;
            try
            {
                log = Logged(() => StartGame(Campaign, 1000, Path.Combine(DataFolder, "recorder.input")));
            }
            finally
            {
                Directory.SetCurrentDirectory(previousDirectory);
            }

            Assert.Contains("Debug  *ScreenRecorder*  Settings", log);
            Assert.DoesNotContain("|0|  Super Sampling", log);

            // The screenshot at twice the screen's size (its width and height, 3840 by 2160, in the PNG header); the
            // menu hidden for it and shown again, the 2D UI back on.
            byte[] screenshot = File.ReadAllBytes(Directory.GetFiles(Path.Combine(workingDirectory, "Screenshots")).Single());
            Assert.Equal(new byte[] { 0, 0, 15, 0, 0, 0, 8, 112 }, screenshot.Skip(16).Take(8));
            int closed = log.IndexOf("GUI window \"Debug\" closed");
            Assert.True(closed < log.IndexOf("Starting new recording"));
            Assert.Contains("> [Screenshot]", log.Substring(closed));
            Assert.True(UI2D.Instance.gameObject.activeSelf);

            // Started twice, one recording; its frames numbered from 1 with none missing.
            string name = log.Split('\n').Single(a_line => a_line.Contains("Starting new recording: ")).Split(": ")[1];
            Assert.Contains("[Stop Recording]  " + name + ", frame 1\n", log);
            string[] frames = Directory.GetFiles(Path.Combine(workingDirectory, "Captures", name)).Select(Path.GetFileName).OrderBy(a_file => a_file).ToArray();
            Assert.Equal(Enumerable.Range(1, frames.Length).Select(a_frame => "frame" + a_frame.ToString("0000") + ".png"), frames);
            Assert.True(frames.Length > 1);
            Assert.False(ScreenRecorder.ScreenRecorder.Instance.IsRecording);
            Assert.Equal(0, Time.captureFramerate);
        }

        [Fact]
        public void EnablingTheUIPutsBackEachPartsOwnStateAndDoesNotForceItOn()
        {
            var ui = new GameObject("UI2D");
            ui.AddComponent<UI2D>();
            DevUI devUI = new GameObject("DevUI").AddComponent<DevUI>();
            devUI.enabled = false;

            UIDisabler.DisableUI();
            Assert.False(ui.activeSelf);

            UIDisabler.EnableUI();
            Assert.True(ui.activeSelf);
            Assert.False(devUI.enabled);
        }
    }
}
