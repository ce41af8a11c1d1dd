/*
 * Moves a player proxy through the level's navigation points so that outside listeners can sample
 * graphics stats from each camera pose, and captures screenshots from stored camera poses. Callers
 * assign the static delegates and call InstantiatePlayerProxy before Process. DoProcess waits
 * until OnBeginProcess is set, then for each nav point moves the proxy, waits the configured
 * delays plus end of frame, passes the live PlayerCamera pose to OnProcess, and finally calls
 * OnEndProcess. ProcessScreenshots disables the player camera, poses it for each entry, waits for
 * rendering, writes the capture to a file and then calls OnScreenshots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fentera.Cameras;

[ExecuteInEditMode]
public class SceneGraphicsStatsProxy : MonoBehaviour {
    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    public class Screenshot {
        public string Title;
        public Vector3 CameraPosition;
        public Quaternion CameraRotation;
        public string Filename;
    }

    public delegate void ProcessEventDelegate(SceneGraphicsStatsProxy a_proxy);
    public delegate void ProcessDelegate(SceneGraphicsStatsProxy a_proxy, Vector3 a_cameraPosition, Quaternion a_cameraRotation);
    public delegate void ScreenshotEventDelegate(SceneGraphicsStatsProxy a_proxy);

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    [SerializeField] private float m_clearDelay = 0.1f;
    [SerializeField] private float m_preProcessDelay = 0.1f;
    [SerializeField] private float m_postProcessDelay = 0.1f;
    [SerializeField] private bool m_teleportOut = true;
    [SerializeField] private PlayerProxy m_playerProxyPrefab;
    [SerializeField] private PlayerCamera m_playerCameraPrefab;

    private static SceneGraphicsStatsProxy m_instance = null;
    /// <summary>
    /// The callbacks are static, so they are shared by all instances and persist after an instance
    /// is destroyed.
    /// </summary>
    private static SceneGraphicsStatsProxy.ProcessEventDelegate m_onBeginProcess;
    private static SceneGraphicsStatsProxy.ProcessEventDelegate m_onEndProcess;
    private static SceneGraphicsStatsProxy.ProcessDelegate m_onProcess;
    private static SceneGraphicsStatsProxy.ScreenshotEventDelegate m_onScreenshots;

    private PlayerProxy m_playerProxy;
    /// <summary>
    /// Serialized but hidden, so the value is saved with the scene without appearing in the
    /// Inspector.
    /// </summary>
    [SerializeField] [HideInInspector] private bool m_takeScreenshots;

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    public static SceneGraphicsStatsProxy Instance {
        get { return m_instance; }
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public static SceneGraphicsStatsProxy.ProcessEventDelegate OnBeginProcess {
        get { return m_onBeginProcess; }
        set { m_onBeginProcess = value; }
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public static SceneGraphicsStatsProxy.ProcessEventDelegate OnEndProcess {
        get { return m_onEndProcess; }
        set { m_onEndProcess = value; }
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public static SceneGraphicsStatsProxy.ProcessDelegate OnProcess {
        get { return m_onProcess; }
        set { m_onProcess = value; }
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public static SceneGraphicsStatsProxy.ScreenshotEventDelegate OnScreenshots {
        get { return m_onScreenshots; }
        set { m_onScreenshots = value; }
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public bool TakeScreenshots {
        get { return m_takeScreenshots; }
        set { m_takeScreenshots = value; }
    }

    //-------------------------------------------------
    //-------------------------------------------------
    public PlayerCamera PlayerCamera {
        // Returns the serialized prefab reference, not a spawned camera.
        get { return m_playerCameraPrefab; }
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private void Awake() {
        m_instance = this;
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private void OnDestroy() {
        m_instance = null;
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    public void InstantiatePlayerProxy() {
        Transform playerSpawn = Level.Instance.PlayerSpawn;
        // This must run before Process, because DoProcess moves m_playerProxy at every nav point.
        m_playerProxy = GameObject.Instantiate(m_playerProxyPrefab, playerSpawn.position, playerSpawn.rotation) as PlayerProxy;
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    public void Process() {
        StartCoroutine(DoProcess());
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    public void ProcessScreenshots(List<Screenshot> a_screenshots) {
        StartCoroutine(DoProcessScreenshots(a_screenshots));
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private IEnumerator DoProcess() {
        // Polls once per frame until a begin handler is assigned. OnProcess and OnEndProcess are
        // not checked and must already be set when the loop reaches them.
        while(m_onBeginProcess == null) {
            yield return null;
        }

        m_onBeginProcess(this);

        // The transform is looked up once, but its position and rotation are read fresh at each
        // point.
        Transform cameraTransform = PlayerCamera.Instance.transform;

        Vector3[] navPoints = Level.Instance.GetAllNavPoints().ToArray();

        foreach(Vector3 navPoint in navPoints) {
            if(m_teleportOut) {
                // Parks the proxy far away, so for the clear delay it sits at neither the previous
                // point nor the next one.
                m_playerProxy.transform.position = new Vector3(9999f, 9999f, 9999f);
            }

            if(m_clearDelay > 0f) {
                yield return new WaitForSeconds(m_clearDelay);
            }

            m_playerProxy.transform.position = navPoint;

            if(m_preProcessDelay > 0f) {
                yield return new WaitForSeconds(m_preProcessDelay);
            }

            // Waits until the frame at the new position has finished rendering before OnProcess
            // samples it. With the default 0.1 s delays, each point takes at least 0.3 s plus
            // frames, so 50 points take over 15 s.
            yield return new WaitForEndOfFrame();

            m_onProcess(this, cameraTransform.position, cameraTransform.rotation);

            if(m_postProcessDelay > 0f) {
                yield return new WaitForSeconds(m_postProcessDelay);
            }
        }

        m_onEndProcess(this);
    }

    //---------------------------------------------------------------------
    //---------------------------------------------------------------------
    private IEnumerator DoProcessScreenshots(List<Screenshot> a_screenshots) {
        PlayerCamera camera = PlayerCamera.Instance;
        Transform cameraTransform = camera.transform;

        // Stops PlayerCamera's own updates while the poses are set below. The camera is not
        // re-enabled here.
        camera.enabled = false;

        for(int i = 0; i < a_screenshots.Count; ++i) {
            Screenshot screenshot = a_screenshots[i];

            cameraTransform.position = screenshot.CameraPosition;
            cameraTransform.rotation = screenshot.CameraRotation;

            // One frame lets the new pose take effect, and end of frame makes sure that frame has
            // rendered before the capture request.
            yield return null;

            yield return new WaitForEndOfFrame();

            ScreenCapture.CaptureScreenshot(screenshot.Filename);

            // Waits one more frame before the next pose, which gives the capture request a frame
            // to complete.
            yield return null;
        }

        // Called once after all entries, including when the list is empty.
        m_onScreenshots(this);
    }
}
