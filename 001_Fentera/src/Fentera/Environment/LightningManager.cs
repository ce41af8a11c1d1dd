/*
 * Times random lightning strikes. Sources and lights add themselves to static lists when enabled.
 * While lightning is enabled, Update counts down a random delay, and Strike picks a random source,
 * plays it, starts strike lighting on every registered light and draws the next delay. Instance
 * finds or creates the single manager and keeps it across scene loads in play mode; Awake destroys
 * any later duplicate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fentera.Environment
{
	public class LightningManager : MonoBehaviour
	{
		public static bool DoesInstanceExist
		{
			get
			{
				return s_instance != null;
			}
		}

        private static LightningManager s_instance;

		public static LightningManager Instance
		{
			get
			{
				// An existing scene instance is reused. If duplicates exist, it is returned
				// without being marked DontDestroyOnLoad; if none exists, a new GameObject is
				// created.
				if ( s_instance == null )
				{
					//  Try to find the Instance of this Script in the Scene
					s_instance = (LightningManager)FindObjectOfType( typeof( LightningManager ) );

					if ( FindObjectsOfType( typeof( LightningManager ) ).Length > 1 )
					{
						Debug.Log( "More than one LightningManager exists. This should never be the case. Reopening the scene might solve this." );
						return s_instance;
					}

					//  Now if we didn't find an existing instance in the Scene, create a new one and call ourselves that!
					if ( s_instance == null )
					{
						GameObject obj = new GameObject();
						s_instance = obj.AddComponent<LightningManager>();
						obj.name = typeof( LightningManager ).ToString();

						if ( Application.isPlaying )
						{
							DontDestroyOnLoad( s_instance.gameObject );
						}
						
						Debug.Log( "LightningManager instance created" );
					}
					else if ( Application.isPlaying )
					{
						DontDestroyOnLoad( s_instance.gameObject );
					}
				}
				return s_instance;
			}

            private set
            {
                s_instance = value;
            }
		}

        /// <summary>
        /// Static, so sources and lights can register whether or not a manager instance exists yet.
        /// </summary>
        private static List<LightningSource> s_lightningSources = new List<LightningSource>( 5 );
		private static List<LightningLight> s_lightningLights = new List<LightningLight>( 5 );

		private float m_timeUntilNextStrike;

		private LightningSource m_currentSource;
        /// <summary>
        /// 0 gives the longest waits between strikes and 1 the shortest; see ResetStrikeTime.
        /// </summary>
        private float m_lightningAmount = 0.25f;

		public float LightningAmount
		{
			get { return m_lightningAmount; }
			set { m_lightningAmount = value; }
		}

		public Light MainLight
		{
			get;
			set;
		}

		public bool IsLightningEnabled
		{
			get;
			private set;
		}

		public void EnableLightning()
		{
			ResetStrikeTime();
			IsLightningEnabled = true;
			StopAllCoroutines();
		}

		public void DisableLightning()
		{
			IsLightningEnabled = false;
			StopAllCoroutines();
		}

		public static void AddSource( LightningSource a_source )
		{
			s_lightningSources.Add( a_source );
		}

		public static void RemoveSource( LightningSource a_source )
		{
			s_lightningSources.Remove( a_source );
		}

		public static void AddLight( LightningLight a_light )
		{
			s_lightningLights.Add( a_light );
		}

		public static void RemoveLight( LightningLight a_light )
		{
			s_lightningLights.Remove( a_light );
		}

		public void Strike()
		{
			if ( !IsLightningEnabled )
			{
				return;
			}

			// With no sources the timer is still reset, so Update retries after another delay
			// instead of every frame.
			if ( s_lightningSources.Count == 0 )
			{
				Debug.Log( "No lightning sources. Cannot play lightning strike." );
				ResetStrikeTime();
				return;
			}

			int sourceIndex = UnityEngine.Random.Range( 0, s_lightningSources.Count );
			m_currentSource = s_lightningSources[ sourceIndex ];
			m_currentSource.Play();

			for ( int i = 0; i < s_lightningLights.Count; i++ )
			{
				s_lightningLights[ i ].StartStrikeLighting( m_currentSource );
			}

			ResetStrikeTime();
		}

		private void Update()
		{
			if ( !IsLightningEnabled )
			{
				return;
			}

			m_timeUntilNextStrike -= Time.deltaTime;

			if ( m_timeUntilNextStrike <= 0f )
			{
				Strike();
			}
		}

		private void ResetStrikeTime()
		{
            float strikeTime = m_currentSource != null ? m_currentSource.StrikeTime : 5f;
			// Example: StrikeTime 2 and LightningAmount 0.25 give 2 + 47.5 = 49.5, so the next
			// strike comes 2 to 49.5 s later. Mathf.Lerp clamps LightningAmount to 0..1, and the
			// lower bound keeps strikes from starting before the last one's StrikeTime has passed.
			float maxWaitTime = strikeTime + Mathf.Lerp( 60f, 
														10f, 
														LightningAmount );
			m_timeUntilNextStrike = UnityEngine.Random.Range( strikeTime, maxWaitTime );
		}

		void Awake()
		{
			if ( s_instance == null )
			{
                //If I am the first instance, make me the Singleton
                s_instance = this;

				if ( Application.isPlaying )
				{
					//Sets this to not be destroyed when reloading scene
					DontDestroyOnLoad( this );
				}
			}
			else
			{
                //If a Singleton already exists and you find
                //another reference in scene, destroy it!
                if ( s_instance != this )
                {
					Debug.Log( "LightningManager instance destroyed. Singleton instance already exists." );
                    DestroyImmediate( this.gameObject );
                }
			}
		}

        private void OnDestroy()
        {
            // Only the current singleton clears the reference, so destroying a duplicate leaves
            // the real instance registered.
            if ( s_instance == this )
            {
                s_instance = null;
            }

            StopAllCoroutines();
        }
	}
}
