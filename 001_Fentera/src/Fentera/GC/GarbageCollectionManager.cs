/*
 * Samples the managed heap every frame with System.GC.GetTotalMemory and treats a drop between two
 * samples as a collection. Awake registers the singleton, keeps it across scene loads, builds a
 * half-transparent indicator background and, on Switch and Windows, pre-grows the heap.
 * UpdateStatistics turns each sample into deltas, a peak, a running average and timings since the
 * last drop. OnGUI shows either the full statistics panel or a short coloured indicator, chosen by
 * the two static debug flags. InvokeGarbageCollector sets a static flag that the next detected
 * drop consumes to mark that collection as manual.
 */
using Fentera.Quality;
using UnityEngine;

namespace Fentera.GC
{
    /// <summary>
    /// Class used to track GC presicely over the course of the game.
    /// </summary>
    public class GarbageCollectionManager : MonoBehaviour, IGlobalSingleton
    {
        /// <summary>
        /// Instance property that reads the static Instance, so it answers for the whole class, not
        /// for this object.
        /// </summary>
        public bool HasInstance => Instance != null;
        public static GarbageCollectionManager Instance { get; private set; }
        public long CurrentTotalGCAllocation   { get; private set; }
        public long MaxGCTotalAllocation       { get; private set; }
        public long AmountFreedLastCollection  { get; private set; }
        public long AllocationDeltaLastFrame   { get; private set; }
        public long LargestAllocationDeltaInFrame { get; private set; }
        public long AverageAllocationDeltaPerFrame { get; private set; }
        public float TimeSinceLastCollectionSeconds { get; private set; }
        public float PreviousTimeTakenUntilCollectionSeconds { get; private set; }
        public float PreviousFrameTimeTakenToCollectSeconds { get; private set; }
        public bool PreviousCollectionWasManuallyInvoked { get; private set; }
        [Debug("Enable GC Debug", "Displays statistics about GC")]
        [DebugCategory("Options")]
        public static bool EnableGCDebugGUI       { get; set; }
        [Debug("Enable GC Indicator", "Enables an indicator that appears for a short time when GC occurs")]
        [DebugCategory("Options")]
        public static bool EnableGCIndicator       { get; set; }
        /// <summary>
        /// Set by InvokeGarbageCollector and cleared by the next UpdateStatistics that sees the
        /// heap shrink.
        /// </summary>
        private static bool m_garbageCollectionInvokedManually;
        private Texture2D m_guiBackgroundTexture;
        private const string k_category = "Experiments";
        private string m_notifcationString = string.Empty;
        private GUIStyle m_debugStyle = new GUIStyle();
        private void Awake ( )
        {
            Instance = this;
            DontDestroyOnLoad(this);
            // A 1x1 texture of black at alpha 0.5 is stretched as the indicator box background.
            m_guiBackgroundTexture = new Texture2D(1,1);
            m_guiBackgroundTexture.SetPixel( 0, 0, new Color(0.0f, 0.0f, 0.0f, 0.5f));
            m_guiBackgroundTexture.Apply();
            m_debugStyle.normal.background = m_guiBackgroundTexture;
            // Artificially grow the heap on some platforms to prevent GC later on during gameplay.
            switch (QualitySettingsManager.GetPlatform())
            {
                case Fentera.Quality.Platform.Switch:
                    PerformLargeAllocation(100);
                    break;
                case Fentera.Quality.Platform.Windows:
                    PerformLargeAllocation(200);
                    break;
            }
            // The baseline is taken after any pre-allocation, so the first Update measures its
            // delta from here.
            CurrentTotalGCAllocation = System.GC.GetTotalMemory(false);
        }

        private void OnDestroy ( )
        {
            // Cleared only when this object is the registered instance, so destroying a second
            // copy leaves the live one in place.
            if (Instance == this)
                Instance = null;
        }
        
        private void Update ( )
        {
            UpdateStatistics();
        }
        
        public static void InvokeGarbageCollector()
        {
            System.GC.Collect();
            // The flag is set after Collect returns and is read when the next Update sees the
            // lower total.
            m_garbageCollectionInvokedManually = true;
        }

        private void UpdateStatistics()
        {
            long l_currentAllocationTotal = System.GC.GetTotalMemory(false);
            // Negative after a collection: a previous sample of 50 MB and a current one of 40 MB
            // give -10 MB.
            AllocationDeltaLastFrame = l_currentAllocationTotal - CurrentTotalGCAllocation;
            if(AllocationDeltaLastFrame > LargestAllocationDeltaInFrame)
            {
                LargestAllocationDeltaInFrame = AllocationDeltaLastFrame;
            }
            if(AllocationDeltaLastFrame > 0)
            {
                // Crude way of averaging in just a couple fields
                // I don't intend to use these all that often, just in case
                // I want a general sense of the average impact of a frame
                // on allocation.
                AverageAllocationDeltaPerFrame += AllocationDeltaLastFrame;
                // Only positive deltas feed the average, and each halves the weight of older
                // frames: an average of 100 KB and a delta of 300 KB give 200 KB.
                AverageAllocationDeltaPerFrame /= 2;
            }
            TimeSinceLastCollectionSeconds += Time.unscaledDeltaTime;
            // A collection is seen only as a net drop, so a frame whose new allocations outweigh
            // the freed bytes is not counted.
            if (l_currentAllocationTotal < CurrentTotalGCAllocation)
            {
                // Collection occurred
                MaxGCTotalAllocation = CurrentTotalGCAllocation;
                // Freed amount is before minus after, e.g. 60 MB falling to 45 MB records 15 MB.
                AmountFreedLastCollection = CurrentTotalGCAllocation - l_currentAllocationTotal;
                PreviousTimeTakenUntilCollectionSeconds = TimeSinceLastCollectionSeconds;
                TimeSinceLastCollectionSeconds = 0.0f;
                // The whole unscaled frame time of the frame that showed the drop is recorded as
                // the cost of the collection.
                PreviousFrameTimeTakenToCollectSeconds = Time.unscaledDeltaTime;
                if(EnableGCIndicator)
                {
                    // Built only while the indicator is on, so the text keeps the last collection
                    // seen while it was enabled.
                    m_notifcationString = "GC occurred after " + PreviousTimeTakenUntilCollectionSeconds.ToString("0.#") + " seconds in " + (PreviousFrameTimeTakenToCollectSeconds * 1000.0f).ToString("0.#") + " ms";
                }
                PreviousCollectionWasManuallyInvoked = m_garbageCollectionInvokedManually;
                m_garbageCollectionInvokedManually = false;
            }
            // Always updated, so the next frame's delta is measured from this sample.
            CurrentTotalGCAllocation = l_currentAllocationTotal;
        }
        
        /// <summary>
        /// Allocates a_allocationMB * 1024 arrays of 1 KB, e.g. 100 gives 102,400 arrays, about 100
        /// MB plus per-array overhead; zero returns without allocating.
        /// </summary>
        private static void PerformLargeAllocation(uint a_allocationMB)
        {
            if (a_allocationMB == 0)
            {
                return;
            }
            Debug.LogWarning("Making large allocation of: " + a_allocationMB +  "mb in order to grow heap.");
            object[] l_foo = new object[a_allocationMB * 1024];
            for(int i = 0; i < l_foo.Length; ++i)
            {
                l_foo[i] = new byte[1024];
            }
            // The arrays become unreachable once the method returns, leaving them for a later
            // collection.
            l_foo = null;
        }
        
        private long BytesToMBytes(long a_bytes)
        {
            // Integer division truncates toward zero: 1,572,864 bytes shows as 1 mb, and a freed
            // or negative value under 1 MB shows as 0.
            return a_bytes / 1024 / 1024;
        }
        
        private long BytesToKBytes(long a_bytes)
        {
            return a_bytes / 1024;
        }

#region IMGUI
        
        void OnGUI()
        {
            // The full panel takes precedence; the indicator shows only while the panel is off.
            if(EnableGCDebugGUI)
            {
                Color l_origColor = GUI.color;
                GUI.color = Color.white;

                GUILayout.Label("CurrentTotalGCAllocation: " + BytesToMBytes(CurrentTotalGCAllocation) + " mb");
                GUILayout.Label("MaxGCTotalAllocation: " + BytesToMBytes(MaxGCTotalAllocation) + " mb");
                GUILayout.Label("AmountFreedLastCollection: " + BytesToMBytes(AmountFreedLastCollection) + " mb");
                GUILayout.Label("AllocationDeltaLastFrame: " + BytesToKBytes(AllocationDeltaLastFrame) + " kb");
                GUILayout.Label("LargestAllocationDeltaInFrame: " + BytesToKBytes(LargestAllocationDeltaInFrame) + " kb");
                GUILayout.Label("AverageAllocationDeltaPerFrame: " + BytesToKBytes(AverageAllocationDeltaPerFrame) + " kb");
                GUILayout.Label("TimeSinceLastCollectionSeconds: " + TimeSinceLastCollectionSeconds.ToString("0.##") + " seconds");
                GUILayout.Label("PreviousTimeTakenUntilCollectionSeconds: " + PreviousTimeTakenUntilCollectionSeconds.ToString("0.##") + " seconds");
                GUILayout.Label("PreviousFrameTimeTakenToCollectSeconds: " + PreviousFrameTimeTakenToCollectSeconds.ToString("0.##") + " seconds");
                GUILayout.Label("PreviousCollectionWasManuallyInvoked: " + PreviousCollectionWasManuallyInvoked);

                GUI.color = l_origColor;
            }
            else if(EnableGCIndicator && TimeSinceLastCollectionSeconds < 10.0f)
            {
                // The indicator stays for 10 seconds after a detected collection: cyan if it was
                // manual, red if it came under 30 seconds after the one before, yellow under 120
                // seconds, green otherwise.
                if(PreviousCollectionWasManuallyInvoked)
                {
                    GUI.color = Color.cyan;
                }
                else if(PreviousTimeTakenUntilCollectionSeconds < 30.0f)
                {
                    GUI.color = Color.red;
                }
                else if(PreviousTimeTakenUntilCollectionSeconds < 120.0f)
                {
                    GUI.color = Color.yellow;
                }
                else
                {
                    GUI.color = Color.green;
                }
                
                // Uses m_debugStyle so the label sits on the half-transparent background texture.
                GUILayout.BeginHorizontal("box", m_debugStyle);
                GUILayout.Label(m_notifcationString);
                GUILayout.EndHorizontal();
            }
        }
#endregion
        
        //
        // Defns: GC Tools area

        [Debug("Grow Mono Heap 50MB", "Makse large 50mb allocation to grow mono heap")]
        [DebugCategory("Experiments")]
        static private void PerformLargeAllocation50MB()
        {
            PerformLargeAllocation(50);
        }
        [Debug("Grow Mono Heap 100MB", "Makse large 100mb allocation to grow mono heap")]
        [DebugCategory("Experiments")]
        static private void PerformLargeAllocation100MB()
        {
            PerformLargeAllocation(100);
        }
        
        [Debug("Grow Mono Heap 200MB", "Makse large 200mb allocation to grow mono heap")]
        [DebugCategory("Experiments")]
        static private void PerformLargeAllocation200MB()
        {
            PerformLargeAllocation(200);
        }
        
        [Debug("Invoke GC", "")]
        [DebugCategory("Experiments")]
        static private void InvokeGC()
        {
            // Routed through InvokeGarbageCollector so the next detected drop is marked as manual.
            InvokeGarbageCollector();
        }
        // end GC Tools area
        //
    } // class GarbageCollectionManager

} // namespace
