/*
 * Records its camera's output as numbered PNG frames. Awake renders into a fixed-size
 * RenderTexture and creates a per-object folder under screenshot/. The hotkey toggles recording
 * and the camera together. While recording, each rendered frame is read back and written to disk.
 */
using System.IO;
using UnityEngine;

[RequireComponent( typeof( Camera ) )]
public class VideoCamera : MonoBehaviour {
	private Camera m_camera = null;
	[SerializeField] private KeyCode m_hotKey = KeyCode.F1;

	[SerializeField] private bool m_recording = false;

	[SerializeField] private int m_pixelWidth = 1280;
	[SerializeField] private int m_pixelHeight = 780;

	private string m_screenshotDir = string.Empty;
	private int m_fameNumber = 0;
	private Rect m_pixelRect = new Rect();

	//Instance methods:
	private void Awake() {
		m_camera = GetComponent<Camera>();

		m_camera.targetTexture = new RenderTexture( m_pixelWidth, m_pixelHeight, 24 );
		m_pixelRect = new Rect( 0, 0, m_pixelWidth, m_pixelHeight );
		m_camera.pixelRect = m_pixelRect;

		m_screenshotDir = Path.Combine( "screenshot/", name );
		Directory.CreateDirectory( m_screenshotDir );

		m_camera.enabled = m_recording;
	}

	private void Update() {
		if ( Input.GetKeyDown( m_hotKey ) ) {
			m_recording = !m_recording;
			m_camera.enabled = m_recording;
		}
	}

	private void OnRenderImage( RenderTexture src, RenderTexture dest ) {
		Graphics.Blit( src, dest );
		if ( m_recording ) {
			// A texture is created for every recorded frame and destroyed once its PNG bytes are
			// taken.
			Texture2D screenshot = new Texture2D( m_pixelWidth, m_pixelHeight, TextureFormat.RGB24, false );
			screenshot.ReadPixels( m_pixelRect, 0, 0);
			byte[] bytes = screenshot.EncodeToPNG();
			Destroy( screenshot );
			// Frame numbers are padded to four digits, so frame 7 writes 0007.png. The counter is
			// not reset when recording stops.
			File.WriteAllBytes( m_screenshotDir + "/" + m_fameNumber.ToString( "0000" ) + ".png", bytes );
			++m_fameNumber;
		}
	}
}
