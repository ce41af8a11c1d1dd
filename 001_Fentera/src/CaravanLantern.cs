/*
 * Moves the lantern's local position between two inspector-set points, the default and the intro
 * position. It either snaps there at once or eases over a duration with a Go tween, and Awake
 * publishes the component as the static Instance.
 */
using UnityEngine;

public class CaravanLantern : MonoBehaviour 
{
    private static CaravanLantern m_instance;
    public static CaravanLantern Instance
    {
        get { return m_instance; }
    }

    [SerializeField]
    Vector3 m_defaultPosition;

    [SerializeField]
    Vector3 m_introPosition;


    void Awake()
    {
        m_instance = this;
    }

    public void ToDefault( float a_duration )
    {
        SetPosition( m_defaultPosition, a_duration );
    }

    public void ToIntro( float a_duration )
    {
        SetPosition( m_introPosition, a_duration );
    }

    void SetPosition(Vector3 a_targetPosition, float a_duration)
    {
        // Only an exact zero snaps; any other duration, however small, starts a tween.
        if( a_duration == 0.0f )
        {
            transform.localPosition = a_targetPosition;
        }
        else
        {
            Go.to(transform, a_duration, new GoTweenConfig().localPosition(a_targetPosition).setEaseType(GoEaseType.SineInOut));
        }
    }
}
