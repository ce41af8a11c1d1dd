using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tunnel the view passes through between the card table and a level. TransitionUp covers the
/// view with it (the camera fades to the wormhole colour while it grows), StartTransitionIn shows
/// it in full, StartTransitionOut fades the camera back and takes it away. Its look follows the
/// style: default, brimstone (rare fights) or dark (the player died).
/// </summary>
public class MeshWormhole : MonoBehaviour
{
    #region Types

    public enum Direction
    {
        In,
        Out,
        InAndOut
    }

    public enum WormholeStyle
    {
        Default,
        Brimstone,
        Dark
    }

    public enum WormholeDestination
    {
        Combat
    }

    #endregion Types

    #region Inspector Variables

    [SerializeField]
    private GameObject m_defaultStyle;
    [SerializeField]
    private GameObject m_brimstoneStyle;
    [SerializeField]
    private GameObject m_darkStyle;
    [SerializeField]
    private GameObject m_preWormholeMesh;
    [SerializeField]
    private MeshWormholeSpeed m_speed;
    [SerializeField]
    private Color m_fadeColour = Color.black;
    [SerializeField]
    private float m_transitionUpTime = 1.0f;
    [SerializeField]
    private float m_transitionInTime = 0.5f;
    [SerializeField]
    private float m_transitionOutTime = 1.0f;
    [SerializeField]
    private float m_preWormholeTime = 1.0f;

    #endregion

    #region Member Variables

    private WormholeStyle m_style = WormholeStyle.Default;
    private Transform m_followCamera;

    #endregion

    #region Unity Functions

    private void LateUpdate()
    {
        if (m_followCamera != null)
        {
            transform.SetPositionAndRotation(m_followCamera.position, m_followCamera.rotation);
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Prepares the wormhole for the trip to a_destination. The cards flying into it stay with the
    /// card table; the wormhole takes the look of a_style.
    /// </summary>
    public void Setup(List<Card> a_cards, Card a_featureCard, WormholeDestination a_destination, WormholeStyle a_style)
    {
        SetStyle(a_style);
    }

    /// <summary>
    /// The wormhole travels with the player camera, so it follows a new one.
    /// </summary>
    public void PlayerCameraCreated(Fentera.Cameras.PlayerCamera a_playerCamera)
    {
        m_followCamera = a_playerCamera != null ? a_playerCamera.transform : null;
    }

    public void SetStyle(WormholeStyle a_style)
    {
        m_style = a_style;

        SetActive(m_defaultStyle, a_style == WormholeStyle.Default);
        SetActive(m_brimstoneStyle, a_style == WormholeStyle.Brimstone);
        SetActive(m_darkStyle, a_style == WormholeStyle.Dark);
    }

    /// <summary>
    /// Shows the mesh that comes before the wormhole for a moment.
    /// </summary>
    public IEnumerator DisplayPreWormholeMesh()
    {
        SetActive(m_preWormholeMesh, true);
        yield return new WaitForSeconds(m_preWormholeTime);
        SetActive(m_preWormholeMesh, false);
    }

    /// <summary>
    /// Grows the wormhole over the view in a_direction while a_currentFadeCamera fades to the
    /// wormhole colour.
    /// </summary>
    public IEnumerator TransitionUp(Direction a_direction, CameraFade a_currentFadeCamera)
    {
        gameObject.SetActive(true);
        SetStyle(m_style);

        if (m_speed != null)
        {
            m_speed.SetDirection(a_direction);
        }

        if (a_currentFadeCamera != null)
        {
            a_currentFadeCamera.FadeToColor(m_fadeColour, m_transitionUpTime);
        }

        yield return StartCoroutine(Scale(0.0f, 1.0f, m_transitionUpTime));

        while (a_currentFadeCamera != null && a_currentFadeCamera.IsFading)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Shows the wormhole in full, the way it is seen on the way to the destination.
    /// </summary>
    public IEnumerator StartTransitionIn()
    {
        gameObject.SetActive(true);
        yield return StartCoroutine(Scale(transform.localScale.x, 1.0f, m_transitionInTime));
    }

    /// <summary>
    /// Fades a_currentFadeCamera back in and takes the wormhole away; optionally frees the assets
    /// nothing uses any more while the view is covered.
    /// </summary>
    public IEnumerator StartTransitionOut(CameraFade a_currentFadeCamera, bool a_unloadUnused)
    {
        if (a_unloadUnused)
        {
            yield return Resources.UnloadUnusedAssets();
        }

        if (a_currentFadeCamera != null)
        {
            a_currentFadeCamera.FadeOut(m_transitionOutTime);
        }

        yield return StartCoroutine(Scale(transform.localScale.x, 0.0f, m_transitionOutTime));

        while (a_currentFadeCamera != null && a_currentFadeCamera.IsFading)
        {
            yield return null;
        }

        SetStyle(WormholeStyle.Default);
        gameObject.SetActive(false);
    }

    #endregion

    #region Private Functions

    private IEnumerator Scale(float a_from, float a_to, float a_time)
    {
        float elapsed = 0.0f;
        while (elapsed < a_time)
        {
            float scale = Mathf.Lerp(a_from, a_to, elapsed / a_time);
            transform.localScale = new Vector3(scale, scale, scale);
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }
        transform.localScale = new Vector3(a_to, a_to, a_to);
    }

    private static void SetActive(GameObject a_object, bool a_active)
    {
        if (a_object != null)
        {
            a_object.SetActive(a_active);
        }
    }

    #endregion
}
