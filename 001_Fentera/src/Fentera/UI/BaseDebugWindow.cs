/*
 * Base for a debug window that shows toolbar controls followed by scrollable controls, with one
 * selection index across both lists. Indices below the toolbar count pick toolbar controls, and
 * the rest index Controls after that count is subtracted. Draw highlights the selected control
 * only while the window itself is selected, and it scrolls to centre the selection after it
 * changes. HandleInput gives the action to the selected control, then moves on Up or Down,
 * skipping controls whose Selectable returns false. Subclasses fill the lists and supply
 * Initialize, IsAvailable and Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fentera.UI
{
    public abstract class BaseDebugWindow : IDebugWindow
    {
        public abstract void Initialize();
        public abstract bool IsAvailable();
        public abstract void Update(bool a_isSelected);

        protected List<BaseDebugControl> Controls
        {
            get { return m_controls; }
            set { m_controls = value; }
        }

        protected List<BaseDebugControl> ToolbarControls
        {
            get { return m_toolbarControls; }
            set { m_toolbarControls = value; }
        }

        protected int CurrentlySelectedControlIndex
        {
            get { return m_currentlySelectedControlIndex; }
            // Every assignment marks the selection as changed, so the next repaint while the
            // window is selected recentres the scroll view on it.
            set
            {
                m_currentlySelectedControlIndex = value;
                m_selectedControlChanged = true;
            }
        }

        private int TotalControlCount
        {
            get { return (ToolbarControls == null ? 0: ToolbarControls.Count) + (Controls == null ? 0: Controls.Count); }
        }

        protected BaseDebugControl CurrentlySelectedControl
        {
            get
            {
                if (ToolbarControls.Count > 0 && m_currentlySelectedControlIndex < ToolbarControls.Count)
                {
                    return ToolbarControls[m_currentlySelectedControlIndex];
                }
                // With 2 toolbar controls and 5 others, index 4 returns Controls[2], and index 7
                // or more returns null.
                if (Controls.Count > 0 && m_currentlySelectedControlIndex - ToolbarControls.Count < Controls.Count)
                {
                    return Controls[m_currentlySelectedControlIndex - ToolbarControls.Count];
                }

                return null;
            }
        }

        public void Draw(bool a_isSelected)
        {
            // Clamped first so an index left over from longer lists still points inside them.
            ClampCurrentlySelectedControl();

            if (ToolbarControls != null)
            {
                for (int i = 0; i < ToolbarControls.Count; i++)
                {
                    ToolbarControls[i].Draw(CurrentlySelectedControlIndex == i && a_isSelected);
                }
            }

            float scrollViewContentHeight = 0.0f;

            if (Controls != null)
            {
                m_scrollPosition = GUILayout.BeginScrollView(m_scrollPosition);

                for (int i = 0; i < Controls.Count; i++)
                {
                    Controls[i].Draw(CurrentlySelectedControlIndex == i + ToolbarControls.Count && a_isSelected);

                    // Heights are summed only in the Repaint pass, because GetLastRect gives real
                    // sizes only then.
                    if (UnityEngine.Event.current.type == EventType.Repaint)
                    {
                        scrollViewContentHeight += GUILayoutUtility.GetLastRect().height;
                        if (CurrentlySelectedControlIndex == i + ToolbarControls.Count)
                        {
                            if (a_isSelected && m_selectedControlChanged)
                            {
                                // Centres the selected control. The running height ends at its
                                // bottom edge, so subtracting half the view and half the control
                                // gives the offset: bottom 200, view 100 and control 20 give 200 -
                                // 50 - 10 = 140.
                                m_scrollPosition.y = scrollViewContentHeight - m_scrollViewHeight*0.5f - GUILayoutUtility.GetLastRect().height*0.5f;
                                // Cleared only once centring ran while the window was selected, so
                                // a change made while unselected is applied later.
                                m_selectedControlChanged = false;
                            }
                        }
                    }
                }

                GUILayout.EndScrollView();

                if (UnityEngine.Event.current.type == EventType.Repaint)
                {
                    // Kept for the next frame's centring, so centring uses the view height from
                    // the previous repaint.
                    m_scrollViewHeight = GUILayoutUtility.GetLastRect().height;
                }
            }
        }

        public bool HandleInput(DebugGUIInputAction a_inputAction)
        {
            if (TotalControlCount == 0)
            {
                return false;
            }

            ClampCurrentlySelectedControl();

            if (CurrentlySelectedControl.Selectable())
            {
                CurrentlySelectedControl.HandleInput(a_inputAction);
            }
            else
            {
                // The selection sits on a row that cannot be selected, so it walks up to the
                // nearest row that can.
                while (CurrentlySelectedControlIndex >= 0 && !CurrentlySelectedControl.Selectable())
                {
                    CurrentlySelectedControlIndex--;
                }
                // Nothing selectable lies above: reset to 0 and report the action as not handled.
                if (CurrentlySelectedControlIndex < 0)
                {
                    CurrentlySelectedControlIndex = 0;
                    return false;
                }
                // The action is used up by this move, so the Up and Down blocks below do not shift
                // the selection again.
                a_inputAction = DebugGUIInputAction.None;
            }

            if (a_inputAction == DebugGUIInputAction.Up)
            {
                CurrentlySelectedControlIndex--;

                while (CurrentlySelectedControlIndex >= 0 && !CurrentlySelectedControl.Selectable())
                {
                    CurrentlySelectedControlIndex--;
                }

                // Moving up past the first selectable control keeps index 0 and returns false.
                if (CurrentlySelectedControlIndex < 0)
                {
                    CurrentlySelectedControlIndex = 0;
                    return false;
                }
                a_inputAction = DebugGUIInputAction.None;
            }
            if (a_inputAction == DebugGUIInputAction.Down)
            {
                CurrentlySelectedControlIndex++;
                while (CurrentlySelectedControlIndex <= TotalControlCount - 1 && !CurrentlySelectedControl.Selectable())
                {
                    CurrentlySelectedControlIndex++;
                }

                // Moving down past the end stays on the last index instead of wrapping.
                if (CurrentlySelectedControlIndex > TotalControlCount - 1)
                {
                    CurrentlySelectedControlIndex = TotalControlCount - 1;
                }

                a_inputAction = DebugGUIInputAction.None;
            }

            return true;
        }

        private void ClampCurrentlySelectedControl()
        {
            int clampedIndex = Mathf.Clamp(m_currentlySelectedControlIndex, 0, TotalControlCount - 1);
            // Assigns only on a real change, so the setter does not flag a change and force
            // recentring on every call.
            if (clampedIndex != m_currentlySelectedControlIndex)
            {
                CurrentlySelectedControlIndex = clampedIndex;
            }
        }

        public virtual void OnSelected()
        {
            // Resets to the first control and flags a change for the scroll logic in Draw.
            CurrentlySelectedControlIndex = 0;
        }

        private List<BaseDebugControl> m_controls = new List<BaseDebugControl>();
        private List<BaseDebugControl> m_toolbarControls = new List<BaseDebugControl>();
        private int m_currentlySelectedControlIndex;
        private Vector2 m_scrollPosition = Vector2.zero;
        private float m_scrollViewHeight;
        private bool m_selectedControlChanged;
    }
}
