/*
 * Shows whichever of several sand objects matches a shared hourglass progress. Progress and
 * HasSand are static, so every enabled controller shows the same state. Setting either one fires a
 * static event that each controller subscribes to while enabled, and a controller also refreshes
 * on enable to pick up changes made while it was off.
 */
using System;
using UnityEngine;

namespace Fentera.Environment
{
    public class HourglassController : MonoBehaviour
    {
        private static float s_progress = 1f;
        public static float Progress
        {
            get { return s_progress; }
            set 
            { 
                s_progress = Mathf.Clamp01( value );
                if( UpdateSandRequired != null )
                {
                    UpdateSandRequired();
                }
            }
        }

        private static bool s_hasSand = true;
        public static bool HasSand
        {
            get
            {
                return s_hasSand;
            }
            set
            {
                s_hasSand = value;
                if( UpdateSandRequired != null )
                {
                    UpdateSandRequired();
                }
            }
        }

        [SerializeField]
        private GameObject[] m_sandVariations;

        private static System.Action UpdateSandRequired;

		private void OnEnable()
		{
            UpdateSandRequired += UpdateSand;
            UpdateSand();
		}

		private void OnDisable()
		{
            UpdateSandRequired -= UpdateSand;
		}

		private void UpdateSand()
        {
            if( m_sandVariations == null || m_sandVariations.Length == 0 )
            {
                return;
            }

            // Example: with 5 variations and progress 0.6, (5-1)*0.6 = 2.4 truncates to index 2;
            // progress 1 picks the last one, and HasSand false hides them all.
            int currentVariation = (int)((m_sandVariations.Length - 1)  * s_progress);
            for( int i = 0; i < m_sandVariations.Length; i++ )
            {
                if( m_sandVariations[ i ] != null )
                {
                    m_sandVariations[ i ].SetActive( i == currentVariation && HasSand );
                }
            }
        }
    }
}
