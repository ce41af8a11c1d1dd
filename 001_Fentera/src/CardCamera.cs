/*
 * Drives the one rendering camera from a stack of virtual camera sources. Each frame it copies
 * position, rotation and field of view from the active ICameraProperties onto the UI camera's
 * parent transform and onto the camera itself. Add pushes a source and starts a coroutine that
 * blends from whatever is active to it. Remove pops a source and, if it was on top, blends back to
 * the one beneath. Add and a top Remove stop all running coroutines first, so a new blend replaces
 * any running or delayed one, and m_isBlending lets callers wait for the end.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Fentera.Cameras;

public class CardCamera : MonoBehaviour
{
	#region members
	#region serialized members

	[SerializeField]
    private AttractCamera m_attractCamera;
	[SerializeField]
	private FixedCamera m_deckBuilderCamera;
	[SerializeField]
	private FixedCamera m_deckBuilderBuildCamera;
	[SerializeField]
	private FixedCamera m_deckBuilderFillCamera;
	[SerializeField]
	private FixedCamera m_mapCamera;
	[SerializeField]
	private FixedCamera m_revealCamera;
    [SerializeField]
    private FixedCamera m_courtCamera;
	[SerializeField]
	private FixedCamera m_wheelCamera;
	[SerializeField]
	private FixedCamera m_pendulumCamera;
	[SerializeField]
	private FixedCamera m_diceCamera;
	[SerializeField]
	private FixedCamera m_diceSelectCamera;
	[SerializeField]
	private FixedCamera m_diceCardZoomCamera;
	[SerializeField]
	private FixedCamera m_challengeMapCamera;
	[SerializeField]
	private EnterCombatCamera m_enterCombatCamera;
	[SerializeField]
	private EnterCombatCamera m_enterCustomisationMapCamera;
    [SerializeField]
    private FixedCamera m_startCamera;
	[SerializeField]
	private FixedCamera m_exitCombatCamera;
	[SerializeField]
	private FixedCamera m_exitCustomisationMapCamera;
	[SerializeField]
	private GenericAnimatedCamera m_introCamera;

	#endregion

	#region private members

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; if several CardCamera objects exist, the last one to
	/// wake is returned.
	/// </summary>
	private static CardCamera m_instance;

	/// <summary>
	/// Both stay null when UI3D has no UI camera at Start; UpdateCameraProperties then does nothing
	/// because it checks m_cameraTransform first.
	/// </summary>
	private Camera m_camera;
	private Transform m_cameraTransform;
    /// <summary>
    /// The source copied each frame; during a blend it is the CameraBlend instance rather than a
    /// stack entry.
    /// </summary>
    private ICameraProperties m_activeCamera;
    /// <summary>
    /// True only while a blend is interpolating; it stays false during an Add delay, so
    /// WaitForBlend returns at once in that window.
    /// </summary>
    private bool m_isBlending;
    private bool m_usePlayerCamera;

    /// <summary>
    /// Ordered bottom to top, with the last element as the top camera; StartCamera is pushed in
    /// Awake and forms the base.
    /// </summary>
    private List<ICameraProperties> m_cameraStack = new List<ICameraProperties>();

    #endregion
    #region public accessors
    public static CardCamera Instance { get { return m_instance; } }
    public AttractCamera AttractCamera { get { return m_attractCamera; } }
	public FixedCamera DeckBuilderCamera { get { return m_deckBuilderCamera; } }
	public FixedCamera DeckBuilderBuildCamera { get { return m_deckBuilderBuildCamera; } }
	public FixedCamera DeckBuilderFillCamera { get { return m_deckBuilderFillCamera; } }
	public FixedCamera MapCamera { get { return m_mapCamera; } }
	public FixedCamera RevealCamera { get { return m_revealCamera; } }
    public FixedCamera CourtCamera { get { return m_courtCamera; } }
	public FixedCamera WheelCamera { get { return m_wheelCamera; } }
	public FixedCamera PendulumCamera { get { return m_pendulumCamera; } }
	public FixedCamera DiceCamera { get { return m_diceCamera; } }
	public FixedCamera DiceSelectCamera { get { return m_diceSelectCamera; } }
	public FixedCamera DiceCardZoomCamera { get { return m_diceCardZoomCamera; } }
	public FixedCamera ChallengeMapCamera { get { return m_challengeMapCamera; } }
	public FixedCamera ExitCombatCamera { get { return m_exitCombatCamera; } }
	public EnterCombatCamera EnterCombatCamera { get { return m_enterCombatCamera; } }
	public EnterCombatCamera EnterCustomisationMapCamera { get { return m_enterCustomisationMapCamera; } }
	public FixedCamera StartCamera { get { return m_startCamera; } }
	public FixedCamera ExitCustomisationMapCamera { get { return m_exitCustomisationMapCamera; } }
	public GenericAnimatedCamera IntroCamera { get { return m_introCamera; } }

	[SerializeField]
	private float m_easeDuration = 0.5f;
    public float EaseDuration {
        get { return m_easeDuration; }
        set { m_easeDuration = value; }
    }

    [SerializeField]
    private GoEaseType m_easeType = GoEaseType.SineInOut;
   
    /// <summary>
    /// Checks the type of the active source rather than m_isBlending, so it reads false as soon as
    /// Blend assigns the target at the end.
    /// </summary>
    public bool IsActiveCameraBlending { get { return m_activeCamera is CameraBlend; } }
    public bool UsePlayerCamera { set { m_usePlayerCamera = value; } }
    
	/// <summary>
	/// The color profile to use by default.
	/// </summary>
	[SerializeField]
	private string m_defaultColorProfile;
	public string DefaultColorProfile { get { return m_defaultColorProfile; } }

	/// <summary>
	/// Which camera is at the top of the stack.
	/// </summary>
	public ICameraProperties TopCamera { get { return ( m_cameraStack.Count > 0 ) ? m_cameraStack[ m_cameraStack.Count - 1 ] : null; } }

    #endregion
    #endregion

    #region methods

    #region private
    void Awake()
	{
		m_instance = this;

    	// The start camera becomes both the stack base and the active source without a blend, so
    	// frames before any Add show it directly.
    	m_cameraStack.Add( StartCamera );
		m_activeCamera = StartCamera;
	}

	private void Start()
	{
        UICamera uiCamera = UI3D.Instance.UICamera;

        if ( !uiCamera )
	    {
	        return;
	    }
        
        // The camera supplies field of view while its parent receives position and rotation, so
        // the pose is written to the parent.
        m_camera = uiCamera.cachedCamera;
		m_cameraTransform = uiCamera.transform.parent;
	}

	private void OnDestroy()
	{
		m_instance = null;
	}

    private void LateUpdate()
    {
        UpdateCameraProperties();
    }
	#endregion

	#region public
	public void Add( ICameraProperties a_camera )
    {
        Add( a_camera, m_easeDuration, 0f);
    }

    public void Add( ICameraProperties a_camera, float a_duration)
    {
        Add(a_camera, a_duration, 0f, false);
    }



    /// <summary>
    /// Pushes the camera and replaces any running blend; a negative duration falls back to
    /// m_easeDuration, so -1 means the default. With a_useCameraEase the target's PositionEaseType
    /// replaces the shared m_easeType.
    /// </summary>
    public void Add( ICameraProperties a_camera, float a_duration, float a_delay, bool a_useCameraEase = false )
	{
		m_cameraStack.Add( a_camera );
        StopCurrentBlend();
		float l_duration = a_duration;

		if ( l_duration < 0f )
		{
			l_duration = m_easeDuration;
		}

		// Blends from m_activeCamera as it is at this moment, which may be the CameraBlend of a
		// blend that was just stopped.
		StartCoroutine( Blend( m_activeCamera, a_camera, l_duration, m_easeType, a_delay, a_useCameraEase));

    }


    /// <summary>
    /// Same steps as the overload above, but the caller supplies the ease function instead of a
    /// GoEaseType.
    /// </summary>
    public void Add(ICameraProperties a_camera, float a_duration, float a_delay, Func<float, float, float, float, float> a_easeFunc)
    {
        m_cameraStack.Add(a_camera);
        StopCurrentBlend();
        float l_duration = a_duration;

        if (l_duration < 0f)
        {
            l_duration = m_easeDuration;
        }

        StartCoroutine(Blend(m_activeCamera, a_camera, l_duration, a_delay, a_easeFunc));

    }

    /// <summary>
    /// C# prefers the overload with no omitted optional parameters, so Remove(camera, 2f) binds
    /// here and treats 2f as a delay, not a duration.
    /// </summary>
    public void Remove( ICameraProperties a_camera, float a_delay = 0f )
    {
        Remove( a_camera, m_easeDuration, a_delay );
    }

    public void Remove( ICameraProperties a_camera, float a_duration, float a_delay = 0f )
	{
		// If this camera is the top camera, blend back to the next one down the stack.
		if ( m_cameraStack[ m_cameraStack.Count - 1 ] == a_camera )
		{
			StopCurrentBlend();
            // Blends to the entry just below the top, read before the removal loop runs; the stack
            // needs at least two entries here.
            StartCoroutine( Blend( m_activeCamera, m_cameraStack[ m_cameraStack.Count - 2 ], a_duration, m_easeType, a_delay, false ) );
		}

		// Remove the camera.
		for ( int l_index = m_cameraStack.Count - 1; l_index >= 0; --l_index )
		{
			// Searching from the end removes only the topmost matching entry; lower duplicates
			// stay, and a camera not on the stack is ignored.
			if ( m_cameraStack[ l_index ] != a_camera )
			{
				continue;
			}

			m_cameraStack.RemoveAt( l_index );
			return;
		}
	}
    
	/// <summary>
	/// Copies the transform values from the active camera to the camera transform.
	/// </summary>
	private void UpdateCameraProperties()
	{
        if ( !m_cameraTransform)
	    {
	        return;
	    }

		// The player camera overrides position and rotation only; field of view still comes from
		// the active source below.
		if ( m_usePlayerCamera == true )
		{
			m_cameraTransform.position = PlayerCamera.Instance.transform.position;
			m_cameraTransform.rotation = PlayerCamera.Instance.transform.rotation;
		}
		else
		{
			m_cameraTransform.position = m_activeCamera.Position;
			m_cameraTransform.rotation = m_activeCamera.Rotation;
		}

        m_camera.fieldOfView = m_activeCamera.FOV;
	}

    private IEnumerator Blend(ICameraProperties a_from, ICameraProperties a_to, float a_duration, GoEaseType a_easeType, float a_delay, bool a_useCameraEase = false)
    {
        // Uses the shared ease type unless the caller asked for the target camera's own
        // PositionEaseType.
        Func<float, float, float, float, float> easeFunc = (a_useCameraEase == false ) ? GoTweenUtils.easeFunctionForType(a_easeType) : GoTweenUtils.easeFunctionForType(a_to.PositionEaseType);

        // Yielding the nested coroutine keeps this wrapper running until the blend ends;
        // StopAllCoroutines stops both.
        yield return StartCoroutine(Blend(a_from, a_to, a_duration, a_delay, easeFunc));
    }

    /// <summary>
    /// Creates a blend from the "from" camera to the "to" camera over the given duration.
    /// </summary>
    private IEnumerator Blend( ICameraProperties a_from, ICameraProperties a_to, float a_duration, float a_delay, Func<float, float, float, float, float> a_easeFunc)
	{
		// During the wait the previous blend is already stopped and m_activeCamera is left
		// unchanged until the delay passes.
		if ( a_delay > 0f )
		{
			yield return new WaitForSeconds( a_delay );
		}

        // If the target is already active or the duration is zero or less, this skips to the
        // assignment below and the switch is instant.
        if (m_activeCamera != a_to && a_duration > 0f )
        {
            CameraBlend l_blend = new CameraBlend();

            m_activeCamera = l_blend;
            m_isBlending = true;
            // Refresh runs before the blend enumerator is created and starts reading the target.
            a_to.Refresh();

            System.Collections.IEnumerator l_blendEnumerator = l_blend.Do( a_from, a_to, a_duration, a_easeFunc );

            // Steps the CameraBlend enumerator inside this coroutine, so StopAllCoroutines halts
            // it as well.
            while ( l_blendEnumerator.MoveNext() )
            {
                yield return l_blendEnumerator.Current;
            }
        }

        // Reached only after a finished or skipped blend; a stopped coroutine never gets here, so
        // the CameraBlend stays active until the next Blend replaces it.
        m_activeCamera = a_to;
        m_isBlending = false;
    }


    private void StopCurrentBlend()
    {
        // Stops every coroutine on this component, including delayed blends that have not started
        // yet.
        StopAllCoroutines();

        m_isBlending = false;
    }

    public IEnumerator WaitForBlend()
    {
        // Meant to be yielded from a caller's coroutine; it polls once per frame.
        while ( m_isBlending )
        {
            yield return null;
        }
    }
    #endregion
	#endregion
}
