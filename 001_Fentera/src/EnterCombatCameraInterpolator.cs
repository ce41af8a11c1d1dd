/*
 * Moves this object along one of several Hermite splines toward a target transform while turning
 * it to face the target. Play picks the spline, pins its last node onto the target, builds the
 * spline for m_moveDuration and records the start time. Update then eases the position over
 * m_moveDuration and the rotation over m_lookDuration. The motion ends once the move time has
 * passed and m_target is cleared.
 */
using System;
using UnityEngine;

public class EnterCombatCameraInterpolator : MonoBehaviour
{
    #region members

    #region serialized members
    [SerializeField]
    private HermiteSpline[] m_splines;

    [SerializeField]
    private float m_moveDuration = 4f;

    [SerializeField]
    private GoEaseType m_moveEaseType;

    [SerializeField]
    private float m_lookDuration = 2f;

    [SerializeField]
    private GoEaseType m_lookEaseType;
	#endregion

	#region private members

	private HermiteSpline m_spline;

    private float m_startTime;

	private Transform m_target;

    private Quaternion m_startRot;

    private Func<float, float, float, float, float> m_moveEase;

    private Func<float, float, float, float, float> m_lookEase;
    #endregion

    #endregion

    #region methods

    #region unity methods
    private void Awake()
	{
		// Every Play resets the rotation to this Awake pose before the look blend starts.
		m_startRot = transform.rotation;
	}

	private void Update()
    {

        if ( m_target != null )
        {

            float l_elapsed = Time.time - m_startTime;
            float l_i = l_elapsed;

            if ( m_lookEase != null )
            {
                // With start 0, change 1 and duration m_lookDuration the eased value runs from 0
                // to 1; without an ease, raw seconds are used and Slerp clamps them above 1.
                l_i = m_lookEase( l_i, 0f, 1f, m_lookDuration );
            }

            // After m_lookDuration the rotation is no longer updated and keeps its last value
            // while the position keeps moving.
            if ( l_elapsed < m_lookDuration )
            {
                Quaternion l_newRot = Quaternion.LookRotation( m_target.position - transform.position, Vector3.up );
                transform.rotation = Quaternion.Slerp(m_startRot, l_newRot, l_i);
            }

            float l_i2 = l_elapsed;

            if ( m_moveEase != null )
            {
                // Here the change equals m_moveDuration, so the eased value runs from 0 to
                // m_moveDuration, the same length passed to Build in Play.
                l_i2 = m_moveEase( l_elapsed, 0f, m_moveDuration, m_moveDuration );
            }

            transform.position = m_spline.Evaluate( l_i2 );

            // Clearing the target stops all further updates until the next Play.
            if ( l_elapsed >= m_moveDuration )
            {
                m_target = null;
            }
        }
    }
    #endregion

    public void Play( MapLayout a_layout, MapLayoutSlot a_slot )
    {
        // Maps the slot's grid x to a spline index. Example: with 3 splines, x=0.4 gives
        // InverseLerp 0.2, which scales back to 0.4 and rounds up to index 1. Values are clamped to 0..Length-1.
        int l_index = Mathf.CeilToInt( Mathf.InverseLerp( 0, m_splines.Length - 1, a_slot.GridPosition.x ) * ( m_splines.Length - 1 ) );

        Play( a_slot.transform, m_splines[l_index] );

    }
    public void Play( Transform a_targetTransform, HermiteSpline a_spline = null )
    {
        // Without a spline argument, the first entry of m_splines is used.
        m_spline = ( a_spline != null ) ? a_spline : m_splines[0];
        m_target = a_targetTransform;

        // Set hermite control
        Transform splineTrans = m_spline.Nodes[ m_spline.Nodes.Length - 1 ];

        // The spline's last node is moved onto the target, so the path ends at the target's pose;
        // the node Transform itself is changed.
        splineTrans.position = m_target.position;
        splineTrans.rotation = m_target.rotation;

        m_moveEase = GoTweenUtils.easeFunctionForType( m_moveEaseType );
        m_lookEase = GoTweenUtils.easeFunctionForType( m_lookEaseType );

        // Pre-bake the spline distance factors
        m_spline.Build( m_moveDuration );

        // Set initial transform values
        transform.rotation  = m_startRot;
        // Snaps to the spline start before the first Update runs, so no frame shows the old pose.
        transform.position  = m_spline.Evaluate( 0 );

        // Set this anim's start time to now
        m_startTime = Time.time;
    }
    #endregion
}
