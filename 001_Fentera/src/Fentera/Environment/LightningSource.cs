/*
 * Describes one place where lightning can strike. It registers with LightningManager while
 * enabled, and when picked, Play fires its particle system and spawns its sound-effect prefab at
 * its position. LightningLight reads its timing, flicker and brightness-curve settings while a
 * strike from this source is lit.
 */
using System;
using UnityEngine;

namespace Fentera.Environment
{
	public class LightningSource : MonoBehaviour
	{
		[SerializeField]
		private Transform m_soundEffect;

		[SerializeField]
		private float m_strikeTime = 2f;
		public float StrikeTime
		{
			get { return m_strikeTime; }
			set { m_strikeTime = value; }
		}
		
		[SerializeField, Range( 0.0f, 30.0f )]
		private float m_strikeLightFlickerSpeed = 10.0f;
		public float StrikeLightFlickerSpeed
		{
			get { return m_strikeLightFlickerSpeed; }
			set { m_strikeLightFlickerSpeed = value; }
		}

		[SerializeField, Range( 0.0f, 1.0f )]
		private float m_strikeLightFlickerStrength = 0.5f;
		public float StrikeLightFlickerStrength
		{
			get { return m_strikeLightFlickerStrength; }
			set { m_strikeLightFlickerStrength = value; }
		}

        [SerializeField]
        private AnimationCurve m_strikeBrightnessCurve = AnimationCurve.Linear( 0.0f, 1.0f, 1.0f, 1.0f );
		public AnimationCurve StrikeBrightnessCurve
        {
			get { return m_strikeBrightnessCurve; }
			set { m_strikeBrightnessCurve = value; }
        }

		private ParticleSystem m_particleSystem;

		public void Play()
		{
			if ( m_particleSystem )
			{
				m_particleSystem.Play( true );
			}

			if ( m_soundEffect && transform )
			{
				Instantiate( m_soundEffect, transform.position, Quaternion.identity );
			}
		}

		private void Awake()
		{
			// Stopping the system and turning off playOnAwake means it plays only when this source
			// is picked for a strike.
			m_particleSystem = GetComponent<ParticleSystem>();
			if ( m_particleSystem )
			{
				ParticleSystem.MainModule mainModule = m_particleSystem.main;
				mainModule.playOnAwake = false;
				m_particleSystem.Stop( true );
			}
		}

		private void OnEnable()
		{
			LightningManager.AddSource( this );
		}

		private void OnDisable()
		{
			LightningManager.RemoveSource( this );
		}
	}
}
