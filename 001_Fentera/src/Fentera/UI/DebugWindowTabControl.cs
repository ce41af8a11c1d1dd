/*
 * Shows a toolbar of the windows whose IsAvailable returns true, rebuilding that list on
 * construction and on every draw, so windows appear and disappear as their availability changes.
 * CurrentWindow indexes the available list, not the full m_windows list, and wraps at both ends
 * when moved with Left, Right, PreviousPage or NextPage. OnWindowChanged receives the new index
 * whenever the selection moves or the window under it changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentera.UI
{
    public class DebugWindowTabControl : BaseDebugControl
    {
        public DebugWindowTabControl(List<KeyValuePair<DebugWindowAttribute, IDebugWindow>> a_windows)
        {
            CurrentWindow = 0;
            m_windows = a_windows;

            // Runs before anyone can assign OnWindowChanged, so the first pick is recorded in
            // m_currentWindow without a callback.
            UpdateAvailableWindows();
        }

        public int CurrentWindow { get; private set; }

        public Action<int> OnWindowChanged;

        protected override void DrawInternal()
        {
            UpdateAvailableWindows();
            GUILayout.BeginHorizontal();

            int currentCategory = GUILayout.Toolbar(CurrentWindow, m_availableWindowNames.ToArray());
            if (currentCategory != CurrentWindow)
            {
                CurrentWindow = currentCategory;
                if (OnWindowChanged != null)
                {
                    OnWindowChanged(CurrentWindow);
                }
            }

            GUILayout.EndHorizontal();
        }

        protected override void HandleInputInternal(DebugGUIInputAction a_inputAction)
        {
            bool callback = false;
            if (a_inputAction == DebugGUIInputAction.Left ||
                a_inputAction == DebugGUIInputAction.PreviousPage)
            {
                CurrentWindow--;
                callback = true;
            }

            if (a_inputAction == DebugGUIInputAction.Right ||
                a_inputAction == DebugGUIInputAction.NextPage)
            {
                CurrentWindow++;
                callback = true;
            }

            if (callback)
            {
                ClampCurrentWindow();

                if (OnWindowChanged != null)
                {
                    OnWindowChanged(CurrentWindow);
                }
            }
        }

        private void UpdateAvailableWindows()
        {
            m_availableWindowNames.Clear();
            m_availableWindows.Clear();

            for (int i = 0; i < m_windows.Count; i++)
            {
                var window = m_windows[i];
                if (window.Value.IsAvailable())
                {
                    m_availableWindowNames.Add(m_windows[i].Key.Name);
                    m_availableWindows.Add(m_windows[i].Value);
                }
            }

            // Clamped before indexing: if the available list shrinks from 4 to 2 while
            // CurrentWindow is 3, it wraps to 0.
            ClampCurrentWindow();

            // With no available windows there is nothing to index, so m_currentWindow keeps its
            // old window.
            if (m_availableWindows.Count == 0)
            {
                return;
            }

            // Compares window objects, so the callback also fires when a change in availability
            // moves a different window to the same index.
            if (m_currentWindow != m_availableWindows[CurrentWindow])
            {
                m_currentWindow = m_availableWindows[CurrentWindow];
                if (OnWindowChanged != null)
                {
                    OnWindowChanged(CurrentWindow);
                }
            }
        }

        private void ClampCurrentWindow()
        {
            if (CurrentWindow < 0)
            {
                // Below 0 goes to the last window and past the end goes back to the first, so with
                // 3 windows, Right from 2 gives 0.
                CurrentWindow = m_availableWindowNames.Count - 1;
            }
            else if (CurrentWindow >= m_availableWindowNames.Count)
            {
                CurrentWindow = 0;
            }
        }

        private readonly List<string> m_availableWindowNames = new List<string>(10);
        private readonly List<IDebugWindow> m_availableWindows = new List<IDebugWindow>(10);

        private readonly List<KeyValuePair<DebugWindowAttribute, IDebugWindow>> m_windows;
        private IDebugWindow m_currentWindow;
    }
}
