/*
 * A visual piece of armour that switches between an unbroken and a broken look when its state is
 * set. Breaking either turns this object into a loose physics body (or hides it), or hides the
 * unbroken child and spawns a timed broken prefab. Either way, pieces are pushed using the impulse
 * of the controller's last hit. Fixing shows the unbroken child again and plays its fix animation.
 * OnBreak and OnFix fire at the end of each change.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProtectionAttachment : MonoBehaviour
{
	public enum State
	{
		Unbroken,
		Broken
	}
	public delegate void StateChangeDelegate( ProtectionAttachment a_protectionAttachment );

	/// <summary>
	/// Copied into m_state in Awake; SetState acts only on a change away from it.
	/// </summary>
	[SerializeField] private State m_initialState;

	[SerializeField] private Transform m_unbroken;
	[SerializeField] private Transform m_brokenPrefab;
	[SerializeField] private Transform m_brokenParent;
	[SerializeField] private float m_impulseScale = 0.1f;
	[SerializeField] private float m_brokenLifetime = 10.0f;

	[SerializeField] private bool m_breakSelf;
	[SerializeField] private string m_fixEffect;
	[SerializeField] private string m_breakEffect;
	[SerializeField] private bool m_hideOnBreak;

	private State m_state;
	private GameObject m_brokenInstance;


	public string FixEffect
	{
		get
		{
			return m_fixEffect;
		}
	}

	public string BreakEffect
	{
		get
		{
			return m_breakEffect;
		}
	}

	public StateChangeDelegate OnFix { get; set; }
	public StateChangeDelegate OnBreak { get; set; }

	public State CurrentState
	{
		get
		{
			return m_state;
		}
	}

	/*============================================================================*/
	/*	PROTECTION ATTACHMENT - GLOBAL VOIDS
	/*============================================================================*/
	void Awake()
	{
		m_state = m_initialState;
	}

	/// <summary>
	/// Setting the current state again does nothing, so break and fix effects run once per change.
	/// Any other enum value runs neither branch but is still stored.
	/// </summary>
	public void SetState( State a_state )
	{
		if( m_state == a_state )
		{
			return;
		}

		switch( a_state )
		{
			case State.Unbroken:
				Fix();
				break;

			case State.Broken:
				Break();
				break;
		}

		m_state = a_state;
	}

	void Break()
	{
		if( m_breakSelf )
		{
			// Looked up while the attachment still sits in the controller's hierarchy, before it
			// is detached.
			Controller controller = this.transform.GetParent<Controller>();

			transform.parent = null;
			// With m_hideOnBreak the detached piece is simply hidden, with no physics or impulse.
			if( m_hideOnBreak )
			{
				this.gameObject.SetActive( false );
			}
			else
			{
				// A Rigidbody on this object is needed for this branch.
				Rigidbody body = GetComponent<Rigidbody>();
				body.isKinematic = false;
				body.interpolation = RigidbodyInterpolation.Interpolate;
				SkinnedMeshRenderer meshRenderer = GetComponent<SkinnedMeshRenderer>();
				if( meshRenderer )
				{
					// outputs the pose at the time this is called - don't really want to be using the skinned mesh 
					GameObject goBakedMesh = new GameObject( "baked" );
					goBakedMesh.transform.parent = gameObject.transform;
					goBakedMesh.transform.SetPositionAndRotation( meshRenderer.transform.position, gameObject.transform.rotation );
					MeshFilter mf = goBakedMesh.AddComponent<MeshFilter>();
					meshRenderer.BakeMesh( mf.mesh );
					meshRenderer.enabled = false;
					MeshRenderer mr = goBakedMesh.AddComponent<MeshRenderer>();
					BoxCollider bc = goBakedMesh.AddComponent<BoxCollider>();
					mr.sharedMaterials = meshRenderer.sharedMaterials;
				}
				// Includes inactive children, so colliders that were disabled while attached start
				// colliding.
				Collider[] childColliders = transform.GetComponentsInChildren<Collider>( true );

				foreach( Collider co in childColliders )
				{
					co.enabled = true;
				}

				if( controller != null )
				{
					Hit hit = controller.LastHitBy;

					Vector3 impulse = GetImpulse( hit );

					Vector3 position = body.ClosestPointOnBounds( hit.Position );

					body.AddForceAtPosition( impulse, position, ForceMode.Impulse );
				}

				List<Renderer> renderers = new List<Renderer>();
				renderers.AddRange( GetComponentsInChildren<MeshRenderer>( true ) );
				renderers.AddRange( GetComponentsInChildren<SkinnedMeshRenderer>( true ) );

				List<Material> materials = new List<Material>();
				foreach( Renderer r in renderers )
				{
					// Reading materials makes per-renderer copies, so turning off RIM_ON changes
					// only this piece and not other objects that share those materials.
					materials.AddRange( r.materials ); // instantiating

				}
				for( int i = 0; i < materials.Count; ++i )
				{
					materials[i].DisableKeyword( "RIM_ON" ); // disabling
				}
			}
		}
		else
		{
			BreakableDefinition brokenDefinition = null;

			if( m_brokenPrefab != null )
			{
				Transform parent = ( m_brokenParent != null ) ? m_brokenParent : this.transform;
				// The old timer is cancelled before a previous instance is destroyed; otherwise it
				// would later destroy the new instance early, since the cleanup removes whatever
				// instance is current.
				if( m_brokenInstance != null )
				{
					CancelInvoke( "CleanupBrokenInstance" );
					CleanupBrokenInstance();
				}
				m_brokenInstance = ObjectUtils.Instantiate( m_brokenPrefab, parent, true ).gameObject;

				// Obj.pool does not support a parent.
				m_brokenInstance.transform.parent = null;

				brokenDefinition = m_brokenInstance.GetComponent<BreakableDefinition>();

				// Instance only lasts for the broken lifetime before being destroyed.
				this.Invoke( "CleanupBrokenInstance", m_brokenLifetime );
			}

			if( m_unbroken != null )
			{
				m_unbroken.gameObject.SetActive( false );
			}

			if( brokenDefinition != null )
			{
				// Apply an impulse force on the broken instance based on the controller's last hit.
				Controller controller = this.transform.GetParent<Controller>();
				if( controller != null )
				{
					// Each body listed by the broken prefab's definition gets the same impulse, at
					// its bound point nearest the hit. Null entries and bodies without a Rigidbody
					// are skipped.
					Transform[] bodies = brokenDefinition.GetBreakableImpulseBodies();

					if( bodies.Length > 0 )
					{
						Hit hit = controller.LastHitBy;
						Vector3 impulse = GetImpulse( hit );

						for( int i = 0; i < bodies.Length; i++ )
						{
							Transform bodyTransform = bodies[i];
							if( !bodyTransform )
							{
								continue;
							}

							Rigidbody rb = bodyTransform.GetComponent<Rigidbody>();
							if( !rb )
							{
								continue;
							}

							Vector3 position = rb.ClosestPointOnBounds( hit.Position );
							rb.AddForceAtPosition( impulse, position, ForceMode.Impulse );
						}
					}
				}
			}
		}

		if( OnBreak != null )
		{
			OnBreak( this );
		}
	}

	/// <summary>
	/// Returns zero when the hit has no effect. The horizontal direction comes from the hit's
	/// Direction x and z, and the vertical from the normalized offset from the hit position to this
	/// attachment. The result is normalized, turned by the effect's pitch, yaw and roll, and scaled
	/// by Strength times m_impulseScale. So strength 50 at scale 0.1 gives a push of 5.
	/// </summary>
	private Vector3 GetImpulse( Hit lastHitBy )
	{
		Vector3 impulse = Vector3.zero;

		if( lastHitBy.Effect != null )
		{
			HitImpulse he = lastHitBy.Effect.Impulse;

			Quaternion q = Quaternion.Euler( he.Pitch, he.Yaw, he.Roll );
			Vector3 impulseForce = ( this.transform.position - lastHitBy.Position ).normalized;
			impulseForce = new Vector3( lastHitBy.Direction.x, impulseForce.y, lastHitBy.Direction.z ).normalized;
			impulse = q * impulseForce * ( he.Strength * m_impulseScale );
		}
		return impulse;
	}

	/// <summary>
	/// Only the unbroken child is touched. A detached piece is left as is, and a live broken
	/// instance remains until its cleanup timer runs.
	/// </summary>
	void Fix()
	{
		if( m_unbroken != null )
		{
			m_unbroken.gameObject.SetActive( true );
			Animation anim = m_unbroken.GetComponent<Animation>();
			if( anim != null )
			{
				anim.Play( "protectionAttachmentFix" );
			}
		}

		if( OnFix != null )
		{
			OnFix( this );
		}
	}

	/// <summary>
	/// Invoke and CancelInvoke refer to this method by its name as a string, so renaming it
	/// silently breaks both.
	/// </summary>
	void CleanupBrokenInstance()
	{
		if( m_brokenInstance != null )
		{
			Destroy( m_brokenInstance );
		}
	}
}
