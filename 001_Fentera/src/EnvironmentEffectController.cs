/*
 * Keeps a static registry of every live controller so that one global flag can switch all their
 * GameObjects on or off. Each controller registers in Awake, adopts the current flag and
 * unregisters when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentEffectController : MonoBehaviour
{
	private static List<EnvironmentEffectController> s_environmentEffectControllers = new List<EnvironmentEffectController>( 20 );
	private static bool s_enableEnvironmentEffect = true;
	public static bool EnableEnvironmentEffect
	{
		get
		{
			return s_enableEnvironmentEffect;
		}
		set
		{
			// Only a real change walks the registry, so setting the same value again does nothing.
			if ( s_enableEnvironmentEffect != value )
			{
				s_enableEnvironmentEffect = value;
				for ( int i = 0; i < s_environmentEffectControllers.Count; i++ )
				{
					s_environmentEffectControllers[i].SetEnabled( s_enableEnvironmentEffect );
				}
			}
		}
	}

	public void SetEnabled( bool a_enabled )
	{
		gameObject.SetActive( a_enabled );
	}

	private void Awake()
	{
		s_environmentEffectControllers.Add( this );
		SetEnabled( EnableEnvironmentEffect );
	}

	private void OnDestroy()
	{
		s_environmentEffectControllers.Remove( this );
	}
}
