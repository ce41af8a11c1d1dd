/*
 * Each frame, moves this object so that its pose relative to the target matches its pose relative
 * to the camera, with scale divided out of the result. LateUpdate needs both transforms from Init,
 * and it also runs in the editor. Done resets the world position and rotation, and it also runs on
 * destroy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UICameraAlignment : MonoBehaviour {
	private Transform m_camera = null;
	private Transform m_target = null;

	//Instance methods:
	private void LateUpdate() {
		Matrix4x4 cameraToLocal = transform.worldToLocalMatrix * m_camera.localToWorldMatrix;
		Matrix4x4 worldToCamera = cameraToLocal.inverse;

		Vector3 scale = new Vector3(
			1f / worldToCamera.GetColumn( 0 ).magnitude,
			1f / worldToCamera.GetColumn( 1 ).magnitude,
			1f / worldToCamera.GetColumn( 2 ).magnitude
		);

		Matrix4x4 comp = m_target.localToWorldMatrix * Matrix4x4.Scale( scale ) * worldToCamera;

		Vector3 pos = comp.GetColumn( 3 );
		transform.position = pos;
		transform.rotation = Quaternion.LookRotation( comp.GetColumn( 2 ), comp.GetColumn( 1 ) );
	}

	private void OnDestroy() {
		Done();
	}

	public void Init( Transform a_camera, Transform a_target ) {
		m_camera = a_camera;
		m_target = a_target;
	}

	public void Done() {
		if ( (bool)transform ) {
			transform.position = Vector3.zero;
			transform.rotation = Quaternion.identity;
		}
	}
}
