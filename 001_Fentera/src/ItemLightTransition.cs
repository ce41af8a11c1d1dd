/*
 * Lights a short-lived effect: the light starts at intensity 3, holds for FadeTime, fades linearly
 * to zero over another FadeTime, then destroys its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent( typeof( Light ) )]
public class ItemLightTransition : MonoBehaviour
{
    private const float DestroyTime = 3.0f;
    private const float FadeTime = 1.5f;
    private const float LightFullIntensity = 3.0f;

    private Light m_light;

    private void Awake()
    {
        m_light = GetComponent<Light>();
        m_light.intensity = LightFullIntensity;
    }

    // Use this for initialization
    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds( FadeTime );
        StartCoroutine( FadeAndDestroy( FadeTime ) );
    }

    private System.Collections.IEnumerator FadeAndDestroy( float a_fadeTime )
    {
        float fadeTimeLeft = a_fadeTime;
        float invFade = 1.0f / a_fadeTime;

        while ( fadeTimeLeft > 0.0f )
        {
            // Example: 0.75 s left of 1.5 gives 0.5, so intensity is 1.5. The last frame can end
            // the loop below zero, so intensity is set to exactly zero afterwards.
            float fadePercentage = fadeTimeLeft * invFade;
            m_light.intensity = LightFullIntensity * fadePercentage;

            fadeTimeLeft -= Time.deltaTime;

            yield return null;
        }

        m_light.intensity = 0.0f;
        Destroy( gameObject );
    }
}
