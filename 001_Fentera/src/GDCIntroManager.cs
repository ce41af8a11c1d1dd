/*
 * Waits for CardCamera.Instance, then offers a button or Space to start the intro: the camera
 * animator's Start trigger, the voice clip, a 2.5 second pause, then per-frame polling.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GDCIntroManager : MonoBehaviour
{
  [SerializeField]
  private Animator m_cameraAnimator;
  [SerializeField]
  private VoiceClip m_voiceClip;
  [SerializeField]
  private AudioSource m_voice;

  bool m_ready;
  bool m_isPlaying;

  private IEnumerator Start()
  {
    while (CardCamera.Instance == null)
    {
      yield return null;
    }

    m_ready = true;
  }

  private void Update()
  {

  }

  private void OnGUI()
  {
    if (m_ready && !m_isPlaying)
    {
      if (GUI.Button(new Rect(10, 70, 150, 30), "Go - Space") || Input.GetKeyDown(KeyCode.Space))
      {
        // StartCoroutine runs up to the first yield at once, so m_isPlaying is already true before
        // the next OnGUI call, and repeated events cannot start a second sequence.
        StartCoroutine(StartSequence());
      }
    }
  }

  private IEnumerator StartSequence()
  {
    m_isPlaying = true;

    m_cameraAnimator.SetTrigger("Start");

    Voice.Instance.Play(m_voiceClip);

    yield return new WaitForSeconds(2.5f);

    while (m_isPlaying)
    {
      if (!m_voice.isPlaying)
      {
      }

      yield return null;
    }
  }
}
