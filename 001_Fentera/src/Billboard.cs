/*
 * After movement each frame, turns this object to face opposite the player camera's forward
 * direction, and does nothing while no camera instance exists.
 */
using Fentera.Cameras;
using UnityEngine;

public class Billboard : MonoBehaviour
{
	private void LateUpdate()
	{
		if(PlayerCamera.Instance)
		{
			Transform cameraTransform = PlayerCamera.Instance.transform;

			transform.rotation = Quaternion.LookRotation(-cameraTransform.forward);
		}
	}
}
