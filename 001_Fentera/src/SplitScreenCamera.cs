/*
 * Sets its camera's viewport in Awake to the screen quarter chosen in the inspector. Viewport
 * rects are normalised with the origin at the bottom left, so TopLeft starts at (0, 0.5) with
 * width and height 0.5.
 */
using UnityEngine;

[RequireComponent( typeof( Camera ) )]
public class SplitScreenCamera : MonoBehaviour {
	private Camera m_camera = null;

	[SerializeField] private Quadrant m_quadrant = Quadrant.TopLeft;

	//Instance methods:
	private void Awake() {
		m_camera = GetComponent<Camera>();
		switch ( m_quadrant ) {
			case Quadrant.TopLeft: {
				m_camera.rect = new Rect( 0f, 0.5f, 0.5f, 0.5f );
			} break;

			case Quadrant.TopRight: {
				m_camera.rect = new Rect( 0.5f, 0.5f, 0.5f, 0.5f );
			} break;

			case Quadrant.BottomLeft: {
				m_camera.rect = new Rect( 0f, 0f, 0.5f, 0.5f );
			} break;

			case Quadrant.BottomRight: {
				m_camera.rect = new Rect( 0.5f, 0f, 0.5f, 0.5f );
			} break;

			default: {
				//Do nothing.
			} break;
		}
	}

	//Nested types:
	private enum Quadrant {
		TopLeft = 0,
		TopRight = 1,
		BottomLeft = 2,
		BottomRight = 3,
	}
}
