/*
 * Keeps a particle system travelling with the player camera. Each frame it is placed at the camera
 * position plus an offset turned by the camera's yaw only, and it faces that yaw. Start puts
 * simulation and force in local space, and gizmos mark the offset point and facing when the object
 * is selected.
 */
using System;
using Fentera.Cameras;
using UnityEngine;

namespace Fentera.Environment
{
	public class PlayerCameraAttachedParticles : MonoBehaviour
	{
		[SerializeField]
		private Vector3 m_offset;

		private void Start()
		{
			//Get the system of particles
			ParticleSystem partSys = GetComponent<ParticleSystem>();

			//Set it to use the local space --- Required to keep it static and without inheriting and Emitter Velocity
			if ( partSys )
			{
				var main = partSys.main;
				main.simulationSpace = ParticleSystemSimulationSpace.Local;

				var force = partSys.forceOverLifetime;
				force.space = ParticleSystemSimulationSpace.Local;
			}
		}

		private void Update()
		{
			PlayerCamera camera = PlayerCamera.Instance;
			if ( camera )
			{
				Transform cameraTransform = camera.transform;
                // Pitch and roll are dropped, so looking up or down does not tilt the particles;
                // an offset of (0,0,5) stays 5 units ahead horizontally.
                Quaternion camYRotation = Quaternion.Euler( new Vector3( 0.0f, cameraTransform.rotation.eulerAngles.y, 0.0f ) );
                {
                    Vector3 newPosition = cameraTransform.position + camYRotation * m_offset;
                    transform.SetPositionAndRotation( newPosition, camYRotation );
                }
			}
		}

		private void OnDrawGizmosSelected()
		{
			ParticleSystem partSys = GetComponent<ParticleSystem>();

			if ( partSys )
			{
				Gizmos.color = Color.green;
				// Subtracting the rotated offset points from the emitter back to where the camera
				// would be.
				Gizmos.DrawSphere( transform.position - transform.rotation * m_offset, 1f );
				Gizmos.DrawLine( transform.position, transform.position - transform.rotation * m_offset );

				Gizmos.color = Color.blue;

				DrawArrow( transform.position - transform.rotation * m_offset, transform.forward * 4f, 1f, 20f );
			}
		}

		public static void DrawArrow( Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f )
		{
			Gizmos.DrawRay( pos, direction );

			Vector3 right = Quaternion.LookRotation( direction ) * Quaternion.Euler( 0, 180 + arrowHeadAngle, 0 ) * new Vector3( 0, 0, 1 );
			Vector3 left = Quaternion.LookRotation( direction ) * Quaternion.Euler( 0, 180 - arrowHeadAngle, 0 ) * new Vector3( 0, 0, 1 );
			Gizmos.DrawRay( pos + direction, right * arrowHeadLength );
			Gizmos.DrawRay( pos + direction, left * arrowHeadLength );
		}

	}
}
