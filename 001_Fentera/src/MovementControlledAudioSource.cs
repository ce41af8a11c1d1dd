/*
 * Each frame this measures how far the object moved or turned since the last frame, divided by
 * frame time. It maps that speed onto a volume scalar and a pitch scalar, then eases the
 * AudioSource toward the Awake-time volume and pitch multiplied by those scalars. The previous
 * position and rotation are stored at the end of each Update for the next frame.
 */
using UnityEngine;

/// <summary>
/// Used to adjust audio source volume and pitch based on how fast the object
/// moves or rotates.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MovementControlledAudioSource : MonoBehaviour
{
  public enum Mode
  {
    Position,
    Rotation
  }

  [SerializeField]
  private MovementControlledAudioSource.Mode m_mode;
  [SerializeField]
  private float m_minSpeed;
  private float m_deltaPosition;
  private float m_deltaRotation;
  private Vector3 m_previousPosition;
  private Vector3 m_previousEulerRotation;

  [SerializeField]
  private float m_minVolumeScalar = 1.0f;
  [SerializeField]
  private float m_maxVolumeScalar = 1.0f;

  [SerializeField]
  private float m_minPitchScalar = 1.0f;
  [SerializeField]
  private float m_maxPitchScalar = 1.0f;

  [SerializeField]
  private float m_maxSpeed = 1.0f;
  [SerializeField]
  [Range(0, 10)]
  private float m_blendRate = 10;

  private AudioSource m_source;
  private float m_initialVolume;
  private float m_initialPitch;

  void Awake()
  {
    m_previousPosition = transform.position;
    m_previousEulerRotation = transform.eulerAngles;

    m_source = GetComponent<AudioSource>();
    m_initialVolume = m_source.volume;
    m_initialPitch = m_source.pitch;
  }

  void Update()
  {
    float fraction = 0.0f;
    float targetVol = 0.0f;
    float targetPitch = 0.0f;

    switch (m_mode)
    {
      case Mode.Position:
        m_deltaPosition = (transform.position - m_previousPosition).magnitude / Time.deltaTime;
        // fraction is 0 at m_minSpeed and 1 at m_maxSpeed, and Mathf.Lerp clamps it. For example,
        // min 0, max 4 and speed 6 give fraction 1.5, which yields the max scalars.
        fraction = (m_deltaPosition - m_minSpeed) / (m_maxSpeed - m_minSpeed);

        targetVol = Mathf.Lerp(m_minVolumeScalar, m_maxVolumeScalar, fraction);
        targetPitch = Mathf.Lerp(m_minPitchScalar, m_maxPitchScalar, fraction);
        break;

      case Mode.Rotation:
        // Speed here is the change of the Euler angle vector, in degrees per second.
        m_deltaRotation = (transform.eulerAngles - m_previousEulerRotation).magnitude / Time.deltaTime;
        fraction = (m_deltaRotation - m_minSpeed) / (m_maxSpeed - m_minSpeed);

        targetVol = Mathf.Lerp(m_minVolumeScalar, m_maxVolumeScalar, fraction);
        targetPitch = Mathf.Lerp(m_minPitchScalar, m_maxPitchScalar, fraction);
        break;
    }

    // MoveTowards caps the change at m_blendRate units per second, so with rate 10 and 0.02 s
    // frames each step moves at most 0.2.
    m_source.volume = Mathf.MoveTowards(m_source.volume, m_initialVolume * targetVol, m_blendRate * Time.deltaTime);
    m_source.pitch = Mathf.MoveTowards(m_source.pitch, m_initialPitch * targetPitch, m_blendRate * Time.deltaTime);

    m_previousPosition = transform.position;
    m_previousEulerRotation = transform.eulerAngles;
  }
}
