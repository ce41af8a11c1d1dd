/*
 * Sets the f-stop of the player camera's depth-of-field effect from a serialized focal-plane
 * choice once that camera exists. Start runs as a coroutine: it yields one frame at a time until
 * PlayerCamera.Instance is set, then looks up the Camera and its DepthOfField component. If either
 * is missing it logs a warning and changes nothing.
 */
using UnityEngine;
using System;

namespace Fentera.Graphics
{
	public class HighLevelCameraSettingsOverride : MonoBehaviour
	{
		public DepthOfFieldFocalPlane FocalPlane = DepthOfFieldFocalPlane.Regular;

		private System.Collections.IEnumerator Start() {
			while(!Fentera.Cameras.PlayerCamera.Instance) { yield return null; }		// Wait until we have a valid camera.
			
			Camera camera = Fentera.Cameras.PlayerCamera.Instance.GetComponent<Camera>();

			if (!camera)
			{
				UnityEngine.Debug.LogWarning("Player camera could not be found. Settings will not change.");
				yield break;
			}

			UnityStandardAssets.CinematicEffects.DepthOfField depthOfField = camera.GetComponent<UnityStandardAssets.CinematicEffects.DepthOfField>();

			if (depthOfField)
			{
				// VeryShallow through VeryDeep map to f-stops 5 through 9; any other enum value
				// throws and ends the coroutine before the final log.
				switch(FocalPlane)
				{
					case DepthOfFieldFocalPlane.VeryShallow:
						depthOfField.focus.fStops = 5;
						break;
					
					case DepthOfFieldFocalPlane.Shallow:
						depthOfField.focus.fStops = 6;
						break;
					
					case DepthOfFieldFocalPlane.Regular:
						depthOfField.focus.fStops = 7;
						break;
					
					case DepthOfFieldFocalPlane.Deep:
						depthOfField.focus.fStops = 8;
						break;
					
					case DepthOfFieldFocalPlane.VeryDeep:
						depthOfField.focus.fStops = 9;
						break;

					default:
						throw new ArgumentOutOfRangeException();
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("Could not find and set depth of field focal plane");	
			}

			UnityEngine.Debug.Log("High level camera settings updated for camera: " + camera.name);
		}
	}
}
