/*
 * Brightens a Light during a lightning strike and then restores it. The light registers with
 * LightningManager while enabled, and the manager calls StartStrikeLighting with the chosen
 * source. A coroutine then raises intensity above the light's current base for the source's
 * StrikeTime, shaped by the source's brightness curve plus Perlin flicker. A new strike interrupts
 * one in progress and resets the light to the recorded base first.
 */
using System;
using UnityEngine;

namespace Fentera.Environment
{
	[RequireComponent( typeof( Light ) )]
	public class LightningLight : MonoBehaviour
	{
		[SerializeField, Range( 0.0f, 30.0f )]
		private float m_strikeLightIntensity = 1.0f;
		public float StrikeLightIntensity
		{
			get { return m_strikeLightIntensity; }
			set { m_strikeLightIntensity = value; }
		}

		private Light m_light;

		private LightningSource m_currentSource;

		private Coroutine m_strikeRoutine;
		/// <summary>
		/// Base intensity saved when a strike starts; m_strikeActive says whether it still has to
		/// be restored if the strike is cut short.
		/// </summary>
		private float m_baseLightIntensity;
		private bool m_strikeActive;

		private void OnEnable()
		{
			m_light = GetComponent<Light>();
			LightningManager.AddLight( this );
		}

		private void OnDisable()
		{
			LightningManager.RemoveLight( this );
		}

		public void StartStrikeLighting( LightningSource a_source )
		{
			if ( m_strikeRoutine != null )
			{
				StopCoroutine( m_strikeRoutine );
				m_strikeRoutine = null;
			}
			if ( m_strikeActive && m_light != null )
			{
				m_light.intensity = m_baseLightIntensity;
			}
			m_strikeActive = false;
			m_currentSource = a_source;
			// Each strike starts a new coroutine; a strike still running is stopped and its
			// base intensity restored first.
			m_strikeRoutine = StartCoroutine( ProcessStrikeLighting() );
		}

		private System.Collections.IEnumerator ProcessStrikeLighting()
		{
			if ( m_light == null || m_currentSource == null )
			{
				yield break;
			}

			float originalLightIntensity = m_light.intensity;
			m_baseLightIntensity = originalLightIntensity;
			m_strikeActive = true;
			float maxLightIntensity = m_light.intensity + StrikeLightIntensity;
			float strikeTime = m_currentSource != null ? m_currentSource.StrikeTime : 5f;
			float elapsedTime = 0f;

			while ( elapsedTime < strikeTime )
			{
				if ( m_light == null || m_currentSource == null )
				{
					yield break;
				}

				float alpha = (elapsedTime / strikeTime);
				float perlinNoise = Mathf.PerlinNoise( Time.time * m_currentSource.StrikeLightFlickerSpeed, 0f );
				// Flicker maps the 0..1 noise to ±StrikeLightFlickerStrength. For example,
				// strength 0.5 and noise 0.8 add +0.3 to the curve value before clamping.
				perlinNoise = Mathf.Lerp( -m_currentSource.StrikeLightFlickerStrength, m_currentSource.StrikeLightFlickerStrength, perlinNoise );
				m_light.intensity = Mathf.Lerp( originalLightIntensity, maxLightIntensity, Mathf.Clamp01( m_currentSource.StrikeBrightnessCurve.Evaluate(alpha) + perlinNoise ) );

				elapsedTime += Time.deltaTime;
				yield return null;
			}

			if ( m_light != null )
			{
				m_light.intensity = originalLightIntensity;
			}
			m_strikeActive = false;
		}
	}
}
