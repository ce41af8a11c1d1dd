/*
 * Drives a Light's intensity each frame between MinIntensity and MaxIntensity from either a sine
 * wave or Perlin noise at FlickerSpeed. With HardCutoff, intensity snaps to one end depending on
 * whether the 0..1 signal exceeds Cutoff.
 */
using System;
using UnityEngine;

[RequireComponent( typeof( Light ) )]
public class LightFlicker : MonoBehaviour
{
	public enum FlickerStyle
	{
		Sin,
		Noise
	}

	public float MinIntensity;
	public float MaxIntensity = 1.0f;
	public FlickerStyle Style;
	public float FlickerSpeed = 1.0f;
	public bool HardCutoff;
	[Range( 0.0f, 1.0f )]
	public float Cutoff = 0.5f;

	private Light m_light;
	private void Awake()
	{
		m_light = GetComponent<Light>();
	}

	void Update()
	{
		switch( Style )
		{
			case FlickerStyle.Sin:
				if( HardCutoff )
				{
					// The sine is remapped from -1..1 to 0..1 so that it compares with Cutoff on
					// the same scale as the noise.
					m_light.intensity = (Mathf.Sin( Time.time * FlickerSpeed ) * 0.5f + 0.5f) > Cutoff ? MaxIntensity : MinIntensity;
				}
				else
				{
					m_light.intensity = Mathf.Lerp( MinIntensity, MaxIntensity, Mathf.Sin( Time.time * FlickerSpeed ) * 0.5f + 0.5f );
				}
				break;

			case FlickerStyle.Noise:
				if( HardCutoff )
				{
					m_light.intensity = Mathf.PerlinNoise( Time.time * FlickerSpeed, 0.0f ) > Cutoff ? MaxIntensity : MinIntensity;
				}
				else
				{
					m_light.intensity = Mathf.Lerp( MinIntensity, MaxIntensity, Mathf.PerlinNoise( Time.time * FlickerSpeed, 0.0f ) );
				}
				break;
		}
	}
}
