using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fentera.Tests
{
    /// <summary>
    /// Every test starts from an empty engine with its own data folder.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "fentera-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            EngineLoop.Reset();
            EngineLoop.Configure(m_dataPath, DataFolder);
        }

        protected static string DataFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Data"); }
        }

        protected static void Step(int a_frames)
        {
            for (int i = 0; i < a_frames; i++)
            {
                EngineLoop.Step();
            }
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            if (Directory.Exists(m_dataPath))
            {
                Directory.Delete(m_dataPath, true);
            }
        }
    }
}
