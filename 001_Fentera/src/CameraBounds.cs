/*
 * Draws a cyan wire rectangle in the editor, sized to the main UI camera's orthographic view and
 * centred on this object.
 */
using UnityEngine;

public class CameraBounds : MonoBehaviour
{
	private void OnDrawGizmos()
	{
		float num = UICamera.mainCamera.orthographicSize * 2f;
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireCube(base.transform.position, new Vector3(num * UICamera.mainCamera.aspect, num, 0f));
	}
}
