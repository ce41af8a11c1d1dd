/*
 * A single scene-wide trigger volume that calls OnTriggered when an object with both a Targetable
 * and a PlayerController enters it. The standard effect runs from Start until the object is
 * destroyed. Setting IsActive to true spawns the active effect and enables the collider; setting
 * it to false stops that effect and disables the collider. Awake publishes the instance and
 * OnDestroy clears it.
 */
using UnityEngine;

public class AICourtTrigger : MonoBehaviour
{
	public delegate void CourtTriggerDelegate( AICourtTrigger a_trigger );

	[SerializeField]
	private	Transform					m_standardFXPrefab										= null;

	[SerializeField]
	private	Transform					m_activeFXPrefab										= null;


	private	static AICourtTrigger		m_instance												= null;
	public	static AICourtTrigger		Instance
	{
		get
		{
			return m_instance;
		}
	}


	private	CourtTriggerDelegate		m_onTriggered											= null;
	public	CourtTriggerDelegate		OnTriggered
	{
		get
		{
			return m_onTriggered;
		}
		set
		{
			m_onTriggered = value;
		}
	}


	private	Transform					m_standardFX											= null;
	private	Transform					m_activeFX												= null;

	private	bool						m_isActive												= false;
	public bool IsActive
	{
		get
		{
			return m_isActive;
		}
		set
		{
			// The equality check stops a repeated true from spawning a second active effect on top
			// of the first.
			if( value != m_isActive )
			{
				m_isActive = value;

				if( value == true )
				{
					m_activeFX = StartFX( m_activeFXPrefab );

					GetComponent<Collider>().enabled = true;
				}
				else
				{
					StopFX( m_activeFX );
					GetComponent<Collider>().enabled = false;
				}
			}
		}
	}

	private void Awake()
	{
		m_instance = this;
	}

	private void Start()
	{
		m_standardFX = StartFX( m_standardFXPrefab );
	}

	private void OnDestroy()
	{
		StopFX( m_standardFX );
		StopFX( m_activeFX );

		m_instance = null;
	}

	private void OnTriggerEnter( Collider a_other )
	{
		Targetable player = TargetUtils.GetTargetable( a_other );
		if( player != null )
		{
			if( player.GetComponent<PlayerController>() != null )
			{
				if( m_onTriggered != null )
				{
					m_onTriggered( this );
				}
			}
		}
	}

	private Transform StartFX( Transform a_prefab )
	{
		return ObjectUtils.Instantiate<Transform>( a_prefab, transform, true );
	}

	private void StopFX( Transform a_fx )
	{
		if( a_fx )
		{
			if( a_fx.transform )
			{
				// The effect is detached first so it is not destroyed along with this object. Its
				// mesh renderers are then hidden at once, while EffectUtils.Stop handles the rest
				// of the effect.
				a_fx.transform.parent = null;

				EffectUtils.Stop( a_fx );

				MeshRenderer[] renderers = a_fx.GetComponentsInChildren<MeshRenderer>( true );

				for( int i = 0; i < renderers.Length; ++i )
				{
					renderers[i].enabled = false;
				}

				a_fx = null;
			}
		}
	}
}
