/*
 * Exposes the card scene's fixed cameras by forwarding each property to the matching camera on
 * CardCamera.Instance. Nothing is cached, so each read goes through whichever CardCamera singleton
 * is current, and that singleton must exist.
 */
using UnityEngine;

public class GameCardCameras : MonoBehaviour
{
	
	public GameCardCameras()
	{
	}

	
	public FixedCamera MapCamera
	{
		get
		{
			return CardCamera.Instance.MapCamera;
		}
	}

	
	public FixedCamera RevealCamera
	{
		get
		{
			return CardCamera.Instance.RevealCamera;
		}
	}

	
	public FixedCamera WheelCamera
	{
		get
		{
			return CardCamera.Instance.WheelCamera;
		}
	}

	
	public FixedCamera PendulumCamera
	{
		get
		{
			return CardCamera.Instance.PendulumCamera;
		}
	}

	
	public FixedCamera DiceCamera
	{
		get
		{
			return CardCamera.Instance.DiceCamera;
		}
	}

	
	public FixedCamera DiceSelectCamera
	{
		get
		{
			return CardCamera.Instance.DiceSelectCamera;
		}
	}

	
	public FixedCamera DiceCardZoomCamera
	{
		get
		{
			return CardCamera.Instance.DiceCardZoomCamera;
		}
	}
}
