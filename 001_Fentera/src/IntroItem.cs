/*
 * Holds a group of scene objects that belong to the intro. Once Intro exists, the item registers
 * itself and hides the objects. Intro shows them in Setup and destroys them and this component
 * through Remove.
 */
using System.Collections;
using UnityEngine;

public class IntroItem : MonoBehaviour
{
	// Members
	[ SerializeField ] private GameObject[] m_objects;

	// Methods
	private IEnumerator Start()
	{
		// Waits frame by frame because Intro's Awake may run after this object starts.
		while( Intro.Instance == null )
		{
			yield return null;
		}

		Intro.Instance.RegisterIntroItem( this );
		SetVisible( false );
	}

	private void OnDestroy()
	{
		if ( Intro.Instance != null )
		{
			Intro.Instance.DeRegisterIntroItem( this );
		}
	}

	public void SetVisible( bool a_visible )
	{
		if ( m_objects != null ) 
		{
			foreach ( GameObject obj in m_objects )
			{
				obj.SetActive( a_visible );
			}
		}
	}

	public void Remove()
	{
		if ( m_objects != null )
		{
			foreach ( GameObject obj in m_objects )
			{
				Destroy( obj );
			}

			m_objects = null;
		}

		Destroy( this );
	}
}
