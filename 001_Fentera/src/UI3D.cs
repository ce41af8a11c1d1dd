/*
 * Holds the 3D interface objects: the combat camera, light groups, card zoom and choice, the mesh
 * wormhole and the deck builder. It exposes them through properties and a static instance set in
 * Awake. Fades and wormhole transitions are coroutines that callers yield on; each one starts its
 * effect and returns when the effect reports it is done. The black fade and both darken overlays
 * go through TransitionCounter, so overlapping requests keep an overlay up until every show has
 * been matched by a hide.
 */
using System.Collections;
using UnityEngine;
using Fentera.PostProcess;

public class UI3D : UI
{
    [SerializeField]
    UICamera m_uiCamera;

    [SerializeField]
    Camera m_combatCamera;

    [SerializeField]
    LightGroup m_defaultLights;

    [SerializeField]
    LightGroup m_actionLights;

    [SerializeField]
    Wormhole m_wormhole;

    [SerializeField]
    TransitionCounter m_blackFade;

    [SerializeField]
    TransitionCounter m_darken;

    [SerializeField]
    TransitionCounter m_darkenStrip;

    [SerializeField]
    Transform m_tokenFocusPivot;

    [SerializeField]
    CardZoom m_cardZoom;

    [SerializeField]
    CardChoice m_cardChoice;

    [SerializeField]
    MeshWormhole m_meshWormhole;

    [SerializeField]
    CameraFade m_cameraFade;

    [SerializeField]
    AdventureDeckBuilder m_adventureDeckBuilder;

    static UI3D m_instance;

    public static UI3D Instance { get { return m_instance; } }

    public override UICamera UICamera { get { return m_uiCamera; } }
    public Camera CombatCamera { get { return m_combatCamera; } }
    public LightGroup DefaultLights { get { return m_defaultLights; } }
    public LightGroup ActionLights { get { return m_actionLights; } }
    public Transform TokenFocusPivot { get { return m_tokenFocusPivot; } }
    public CardZoom CardZoom { get { return m_cardZoom; } }
    public CardChoice CardChoice { get { return m_cardChoice; } }
    public MeshWormhole Wormhole { get { return m_meshWormhole; } }

    public CameraFade UICameraFade { get { return m_cameraFade; } }

    public AdventureDeckBuilder AdventureDeckBuilder { get { return m_adventureDeckBuilder; } }

    protected override void Awake()
    {
        base.Awake();

        m_instance = this;

        // Puts the black fade straight into its menu-show state on wake, without changing its
        // reference count.
        m_blackFade.SetMenuShow();
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    /// <summary>
    /// Returns the transition duration only when this call changes visibility (the first show or
    /// the last hide); otherwise it returns 0.
    /// </summary>
    public float FadeToBlack(bool a_tf)
    {
        return m_blackFade.Show(a_tf);
    }

    /// <summary>
    /// Checks IsFading once per frame after starting the fade, so a caller yielding on this resumes
    /// on the first frame the fade is no longer running.
    /// </summary>
    public IEnumerator FadeCamera(CameraFade a_cameraFade, Color a_colour, float a_time)
    {
        a_cameraFade.FadeToColor(a_colour, a_time);

        while (a_cameraFade.IsFading)
            yield return null;
    }

    public IEnumerator ResetCameraFade(CameraFade a_cameraFade, float a_time)
    {
        a_cameraFade.FadeOut(a_time);

        while (a_cameraFade.IsFading)
            yield return null;
    }

    public void ClearCameraFade(CameraFade a_cameraFade)
    {
        a_cameraFade.ClearFade();
    }
    
    public IEnumerator FadeToWormholeMidFade(bool a_tf)
    {
        yield return StartCoroutine(m_wormhole.StartTransitionToMidFade());
    }

    public IEnumerator FadeToWormholeEndFade(bool a_tf)
    {
        yield return StartCoroutine(m_wormhole.StartTransitionToEndFade());
    }

    /// <summary>
    /// Activates the mesh wormhole object, then runs its TransitionUp coroutine on this component
    /// and waits until it finishes.
    /// </summary>
    public IEnumerator BeginWormholeTransition(MeshWormhole.Direction a_direction, CameraFade a_currentFadeCamera)
    {
        m_meshWormhole.gameObject.SetActive(true);

        yield return StartCoroutine(m_meshWormhole.TransitionUp(a_direction, a_currentFadeCamera));
    }

    public IEnumerator FadeMeshWormholeIn()
    {
        yield return StartCoroutine(m_meshWormhole.StartTransitionIn());
    }

    public IEnumerator FadeMeshWormholeOut(CameraFade a_currentFadeCamera, bool a_unloadUnused = false)
    {
        yield return StartCoroutine(m_meshWormhole.StartTransitionOut(a_currentFadeCamera, a_unloadUnused));
    }

    /// <summary>
    /// The duration is discarded, so callers cannot wait on the darken; this call only moves the
    /// overlay's show count up or down.
    /// </summary>
    public void Darken(bool a_tf)
    {
        m_darken.Show(a_tf);
    }

    public void DarkenStrip(bool a_tf)
    {
        m_darkenStrip.Show(a_tf);
    }
}
