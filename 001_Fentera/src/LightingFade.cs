/*
 * Runs a timed fade-in coroutine each time the component is enabled, and one fade-out once
 * levelManager's load progress reaches 60. Each coroutine steps a local t by deltaTime /
 * m_fadeTime per frame, so m_fadeTime 2 lasts about two seconds.
 */
using UnityEngine;
using System.Collections;

public class LightingFade : MonoBehaviour
{
    public LevelManager levelManager;
    bool m_fadingOut = false;

    [SerializeField]
    public float m_fadeTime = 2f;
    void OnEnable()
    {
        StartCoroutine( FadeIn () );
    }

    void Update()
    {
        if (levelManager.CurrentLevelLoadProgress >= 60 && m_fadingOut == false)
        {
            // The flag is set first so that later frames above 60 start no further fade-outs.
            m_fadingOut = true;
            StartCoroutine( FadeOut() );
        }
    }

    IEnumerator FadeIn ()
    {
        float t = 0f;
        while (t <= 1f)
        {
            t += Time.deltaTime / m_fadeTime;
            yield return null;
        }
    }
    
    IEnumerator FadeOut ()
    {
        float t = 1f;
        while (t >= 0f)
        {
            t -= Time.deltaTime / m_fadeTime;
            yield return null;
        }
    }
}
