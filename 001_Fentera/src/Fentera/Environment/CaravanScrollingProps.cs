/*
 * Scrolls pooled scenery props toward negative local z along both sides of a road while this
 * object stays in place. On enable, the prop list's pools are filled, both spawn cursors start at
 * the near end of the road, and 1000 simulated updates populate it. Each Update first moves every
 * active prop back by a Perlin-varied speed and returns props that pass the near end to their
 * pool. It then spawns props at each side's cursor until that cursor reaches the far end.
 * Disabling destroys both pooled and active instances.
 */
using System;
using Fentera.RNG;
using UnityEngine;

namespace Fentera.Environment
{
	public class CaravanScrollingProps : MonoBehaviour
	{
		public enum CaravanScrollingSide
		{
			Left,
			Right
		}

		[SerializeField]
		private CaravanScrollingPropList m_propList = new CaravanScrollingPropList();

		[Space]
		[SerializeField, Range(10f, 60f)]
		private float m_roadLength = 30f;

		/// <summary>
		/// Chooses which prop to spawn, its push-out, scale and rotation; the density test uses
		/// UnityEngine.Random separately.
		/// </summary>
		private IRNG m_rng = new SystemRNG( 0 );

		private CaravanScrollingPropList m_currentPropList;
		private Transform m_propRoot;

		/// <summary>
		/// Spawn cursors: the local z where the next prop on each side begins. They move back with
		/// the props and are clamped so they never fall below the near end of the road.
		/// </summary>
		private float m_currentPositionLeft;
		private float m_currentPositionRight;

		private float m_accumulatedTime;

		private void Awake()
		{
			GameObject propRootObject = new GameObject( "Prop Root" );
			m_propRoot = propRootObject.GetComponent<Transform>();

			m_propRoot.parent = transform;
			m_propRoot.localPosition = Vector3.zero;
			m_propRoot.localRotation = Quaternion.identity;
			m_propRoot.localScale = Vector3.one;
			propRootObject.layer = gameObject.layer;

		}

		private void OnEnable()
		{
			SetCurrentPropList( m_propList );

			// With m_roadLength 30, both cursors start at -15, so the first spawn pass fills z
			// from -15 up to +15.
			m_currentPositionLeft = -m_roadLength * 0.5f;
			m_currentPositionRight = -m_roadLength * 0.5f;

			Prewarm();
		}

		private void OnDisable()
		{
			UnloadPropList( ref m_currentPropList );
		}

		private void Update()
		{
			MoveProps();

			CreatePropsIfRequired();
		}

		private void Prewarm()
		{
			// Each pass moves props by the current Time.deltaTime and spawns more, so the road
			// starts populated rather than only at the cursors.
			for ( int i = 0; i < 1000; i++ )
			{
				Update();
			}
		}

		private void CreatePropsIfRequired()
		{
			CreatePropsIfRequiredForSide( CaravanScrollingSide.Left );
			CreatePropsIfRequiredForSide( CaravanScrollingSide.Right );
		}

		private void CreatePropsIfRequiredForSide( CaravanScrollingSide a_side )
		{
			// Caps failed attempts (density rejections, empty pools, non-positive widths) at 50
			// per call, so the loop always ends.
			int iterationBail = 0;

			float current = (a_side == CaravanScrollingSide.Left) ? m_currentPositionLeft : m_currentPositionRight;
			// Left props are placed on +x and right props on -x.
			float side = (a_side == CaravanScrollingSide.Left) ? 1f : -1f;

			while ( current <= m_roadLength * 0.5f && iterationBail < 50 )
			{
				int index = m_rng.NextInt( 0, m_currentPropList.m_props.Length );

				// Make sure we will spawn it - if we don't we try another and bail safely after 50 iterations
				if ( UnityEngine.Random.Range( 0f, 1f ) > m_currentPropList.m_props[index].Density )
				{
					iterationBail++;
					continue;
				}

				// An empty pool grows by one instance at a time, so pools only expand when demand
				// exceeds InitialPoolSize.
				if( m_currentPropList.m_props[index].PooledGameObjects.Count == 0 )
				{
					AddPooled( m_currentPropList.m_props[ index ], 1 );
				}

				if ( m_currentPropList.m_props[ index ].PooledGameObjects.Count > 0 )
				{
					CaravanScrollingProp prop = m_currentPropList.m_props[ index ];

					// Taking from the end of the pool keeps RemoveAt cheap.
					GameObject newGameObject = prop.PooledGameObjects[prop.PooledGameObjects.Count - 1];
					prop.PooledGameObjects.RemoveAt( prop.PooledGameObjects.Count - 1 );

					prop.ActiveGameObjects.Add( newGameObject );

					newGameObject.SetActive( true );

					float pushOut = m_rng.NextFloat( prop.MinDistancePushedOut, prop.MaxDistancePushedOut );

					// Example: RoadWidth 6 and pushOut 2 put a left prop at x = 5 and a right prop
					// at x = -5; z centres the prop within its Width starting at the cursor.
					newGameObject.transform.localPosition = new Vector3( (m_currentPropList.RoadWidth * 0.5f + pushOut) * side, 0f, current + prop.Width * 0.5f );
					float scale = m_rng.NextFloat( prop.MinScale, prop.MaxScale );
					newGameObject.transform.localScale = new Vector3( scale, scale, scale );

					if ( prop.RandomRotaion )
					{
						Quaternion rot = Quaternion.AngleAxis( m_rng.NextFloat( 0f, 360f ), Vector3.up );
						newGameObject.transform.localRotation = rot;
					}

					// The cursor advances by the prop's width; a width of zero or less would leave
					// it in place, so such spawns count toward the bail.
					current += prop.Width;
					if ( prop.Width <= 0f )
					{
						iterationBail++;
					}
				}
				else
				{
					iterationBail++;
					continue;
				}
			}

			if( a_side == CaravanScrollingSide.Left )
			{
				m_currentPositionLeft = current;
			}
			else
			{
				m_currentPositionRight = current;
			}
		}

		private void MoveProps()
		{
			m_accumulatedTime += UnityEngine.Time.deltaTime;
			// Speed drifts between about Speed and Speed + SpeedVariation, because PerlinNoise
			// returns roughly 0 to 1; SpeedVariationRate sets how fast it drifts.
			float speed = m_currentPropList.Speed + (m_currentPropList.SpeedVariation * UnityEngine.Mathf.PerlinNoise( m_accumulatedTime * m_currentPropList.SpeedVariationRate, 0f ));
			float frameSpeed = -speed * UnityEngine.Time.deltaTime;

			float finishPosition = -m_roadLength * 0.5f;

			for ( int i = 0; i < m_currentPropList.m_props.Length; i++ )
			{
				CaravanScrollingProp prop = m_currentPropList.m_props[i];

				// Iterating backwards lets RemoveAt drop entries without skipping the next one.
				for ( int j = prop.ActiveGameObjects.Count - 1; j >= 0 ; j-- )
				{
					GameObject propObject = prop.ActiveGameObjects[j];
					
					// Possibly if packaging some props were not set so we need to skip null
					// objects... or if something weird is going on like someone has messed
					// with placing a new instance of a prop in there for some reason.
					if( propObject == null )
					{
						UnityEngine.Debug.LogWarning( "Null scrolling prop of type: " + prop.GameObject.name );
						prop.ActiveGameObjects.RemoveAt( j );
						continue;
					}
					
					Transform propTransform = propObject.transform;
					Vector3 newPosition = propTransform.localPosition;
					newPosition.z = newPosition.z + frameSpeed;
					propTransform.localPosition = newPosition;

					// Props behind -m_roadLength/2 are deactivated and pooled so they can be
					// reused at the far end.
					if ( newPosition.z < finishPosition )
					{
						propObject.SetActive( false );

						prop.PooledGameObjects.Add( propObject );

						prop.ActiveGameObjects.RemoveAt( j );
					}
				}
			}

			m_currentPositionLeft += frameSpeed;
			m_currentPositionRight += frameSpeed;

			// A cursor that fell behind because nothing spawned restarts at the near end instead
			// of further back.
			m_currentPositionLeft = Math.Max( m_currentPositionLeft, finishPosition );
			m_currentPositionRight = Math.Max( m_currentPositionRight, finishPosition );
		}

		private void SetCurrentPropList( CaravanScrollingPropList a_propList )
		{
			// Switching to another list destroys the old list's instances first; passing the
			// current list again only adds more instances to its pools.
			if ( m_currentPropList != null && m_currentPropList != a_propList )
			{
				UnloadPropList( ref m_currentPropList );
			}

			for ( int i = 0; i < a_propList.m_props.Length; i++ )
			{
				AddPooled( a_propList.m_props[i], a_propList.m_props[i].InitialPoolSize );
			}

			m_currentPropList = a_propList;
		}

		public void AddPooled( CaravanScrollingProp a_prop, int a_count )
		{
			for ( int i = 0; i < a_count; i++ )
			{
				GameObject copy = (GameObject)GameObject.Instantiate( a_prop.GameObject );
				// Parenting under the prop root makes the positions set later local to this
				// object.
				copy.transform.parent = m_propRoot;
				copy.SetActive( false );
				copy.layer = gameObject.layer;
				SetLayerRecursively( copy, gameObject.layer );
				a_prop.PooledGameObjects.Add( copy );
			}
		}

		public void RemoveAllPooled( CaravanScrollingProp a_prop )
		{
			for ( int i = 0; i < a_prop.PooledGameObjects.Count; i++ )
			{
				GameObject.Destroy( a_prop.PooledGameObjects[i] );
			}
			a_prop.PooledGameObjects.Clear();
		}

		public void RemoveAllActive( CaravanScrollingProp a_prop )
		{
			for ( int i = 0; i < a_prop.ActiveGameObjects.Count; i++ )
			{
				GameObject.Destroy( a_prop.ActiveGameObjects[i] );
			}
			a_prop.ActiveGameObjects.Clear();
		}

		/// <summary>
		/// The list is passed by ref so the caller's field becomes null, which lets a later
		/// SetCurrentPropList skip unloading it again.
		/// </summary>
		private void UnloadPropList( ref CaravanScrollingPropList a_propList )
		{
			for ( int i = 0; i < a_propList.m_props.Length; i++ )
			{
				RemoveAllPooled( a_propList.m_props[i] );
				RemoveAllActive( a_propList.m_props[i] );
			}

			a_propList = null;
		}

		private void SetLayerRecursively( GameObject go, int layerNumber )
		{
			foreach ( Transform trans in go.GetComponentsInChildren<Transform>( true ) )
			{
				trans.gameObject.layer = layerNumber;
			}
		}
	}
}
