/*
 * Shows the category names as a toolbar and keeps the chosen index in CurrentCategory. The index
 * changes by clicking or by Left, Right, PreviousPage and NextPage, and it wraps at both ends.
 * Each change calls OnCategoryChanged with the new index.
 */
using System;
using UnityEngine;

namespace Fentera.UI
{
    public class DebugCategoryControl : BaseDebugControl
    {
        public DebugCategoryControl(string[] a_categories)
        {
            CurrentCategory = 0;
            m_categories = a_categories;
        }

        public int CurrentCategory { get; private set; }

        public Action<int> OnCategoryChanged;

        /// <summary>
        /// Replaces the names but leaves CurrentCategory as it is.
        /// </summary>
        public void SetCategories(string[] a_categories)
        {
            m_categories = a_categories;
        }

        protected override void DrawInternal()
        {
            GUILayout.BeginHorizontal();

            int currentCategory = GUILayout.Toolbar(CurrentCategory, m_categories);
            // A click fires the callback only when a different category is picked.
            if (currentCategory != CurrentCategory)
            {
                CurrentCategory = currentCategory;
                if (OnCategoryChanged != null)
                {
                    OnCategoryChanged(CurrentCategory);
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
                CurrentCategory--;
                if (CurrentCategory < 0)
                {
                    // Wraps from the first category to the last, so with 3 categories Left from 0
                    // gives 2.
                    CurrentCategory = m_categories.Length - 1;
                }
                callback = true;
            }
                
            if (a_inputAction == DebugGUIInputAction.Right ||
                a_inputAction == DebugGUIInputAction.NextPage)
            {
                CurrentCategory++;
                if (CurrentCategory >= m_categories.Length)
                {
                    CurrentCategory = 0;
                }
                callback = true;
            }

            // Keyboard moves always fire, even when a single category wraps back onto itself.
            if (callback && OnCategoryChanged != null)
            {
                OnCategoryChanged(CurrentCategory);
            }
        }

        private string[] m_categories;
    }
}
