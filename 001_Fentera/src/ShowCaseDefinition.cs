using UnityEngine;

/// <summary>
/// How a unit or a piece of equipment is shown off as a level starts: the camera that plays and the
/// light rig that lights it. Either may be empty to keep the default.
/// </summary>
public class ShowCaseDefinition : MonoBehaviour
{
    [SerializeField]
    private AnimatedCamera m_camera;
    [SerializeField]
    private ShowCaseLightRig m_lightRig;

    public AnimatedCamera Camera
    {
        get { return m_camera; }
    }

    public ShowCaseLightRig LightRig
    {
        get { return m_lightRig; }
    }
}
