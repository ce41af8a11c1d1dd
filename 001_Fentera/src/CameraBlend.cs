/*
 * Blends camera state from one ICameraProperties to another over real time and exposes the
 * in-between values through the same interface, so a running blend can be read wherever a fixed
 * camera setup is. A Do coroutine must be iterated each frame, for example by StartCoroutine.
 * While it runs it writes the current position, rotation, distance, listener distance and field of
 * view into the fields the getters return. The GoEaseType overloads turn ease types into functions
 * through GoTweenUtils and forward to the function-based overloads.
 */
using System.Collections;
using UnityEngine;

public class CameraBlend : ICameraProperties
{
    private Vector3 m_position;
    private Quaternion m_rotation;
    private Vector2 m_distance;
    private float m_listenerDistance;

    private float m_fov;

    /// <summary>
    /// The ease types and duration keep these defaults and have no setters here, so a blend reports
    /// SineInOut for all three curves and a duration of 1.
    /// </summary>
    private GoEaseType m_positionEaseType = GoEaseType.SineInOut;
    private GoEaseType m_rotationEaseType = GoEaseType.SineInOut;
    private GoEaseType m_fovEaseType = GoEaseType.SineInOut;

    private float m_easeDuration = 1;

    /// <summary>
    /// Start values are read from a_from when the iterator first advances, not when Do is called.
    /// a_to is read again every frame, so a moving target is followed. With a_time of zero or less
    /// the loop never runs and the fields keep the start values.
    /// </summary>
    public IEnumerator Do(ICameraProperties a_from, ICameraProperties a_to, float a_time, System.Func<float, float, float, float, float> a_easeFunc)
    {        
        Vector3 fromPosition = m_position = a_from.Position;
        Quaternion fromRotation = m_rotation = a_from.Rotation;
        Vector2 fromDistance = m_distance = a_from.Distance;
        float fromListenerDistance = m_listenerDistance = a_from.ListenerDistance;

        float fromFOV = m_fov = a_from.FOV;

        float time = Game.RealTime;        
        while ((Game.RealTime - time) < a_time)
        {
            yield return null;
            // Elapsed time is clamped to a_time so the last frame gives the ease function its full
            // duration. With begin 0, change 1 and duration a_time, the ease returns the 0-to-1
            // blend factor; for example, SineInOut at half the duration gives 0.5.
            float t1 = Mathf.Min(Game.RealTime - time, a_time);
            float t = a_easeFunc(t1, 0.0f, 1.0f, a_time);
            m_position = Vector3.Lerp(fromPosition, a_to.Position, t);
            m_rotation = Quaternion.Slerp(fromRotation, a_to.Rotation, t);
            m_distance = Vector2.Lerp(fromDistance, a_to.Distance, t);
            m_listenerDistance = Mathf.Lerp(fromListenerDistance, a_to.ListenerDistance, t);
            m_fov = Mathf.Lerp(fromFOV, a_to.FOV, t);
        }
    }

    public IEnumerator Do(ICameraProperties a_from, ICameraProperties a_to, float a_time, GoEaseType a_positionEaseType)
    {        
        return Do(a_from, a_to, a_time, GoTweenUtils.easeFunctionForType(a_positionEaseType));
    }

    /// <summary>
    /// Works like the single-curve version, but position, rotation and field of view each get their
    /// own ease curve; distance and listener distance follow the position curve.
    /// </summary>
    public IEnumerator Do(ICameraProperties a_from, ICameraProperties a_to, float a_time, System.Func<float, float, float, float, float> a_positionEaseFunc, 
        System.Func<float, float, float, float, float> a_rotationEaseFunc, 
        System.Func<float, float, float, float, float> a_fovEaseFunc)
    {        
        Vector3 fromPosition = m_position = a_from.Position;
        Quaternion fromRotation = m_rotation = a_from.Rotation;
        Vector2 fromDistance = m_distance = a_from.Distance;
        float fromListenerDistance = m_listenerDistance = a_from.ListenerDistance;

        float fromFOV = m_fov = a_from.FOV;

        float time = Game.RealTime;        
        while ((Game.RealTime - time) < a_time)
        {
            yield return null;
            float t1 = Mathf.Min(Game.RealTime - time, a_time);

            float tPosition = a_positionEaseFunc(t1, 0.0f, 1.0f, a_time);
            float tRotation = a_rotationEaseFunc(t1, 0.0f, 1.0f, a_time);
            float tFov = a_fovEaseFunc(t1, 0.0f, 1.0f, a_time);

            m_position = Vector3.Lerp(fromPosition, a_to.Position, tPosition);
            m_rotation = Quaternion.Slerp(fromRotation, a_to.Rotation, tRotation);
            m_distance = Vector2.Lerp(fromDistance, a_to.Distance, tPosition);
            m_listenerDistance = Mathf.Lerp(fromListenerDistance, a_to.ListenerDistance, tPosition);
            m_fov = Mathf.Lerp(fromFOV, a_to.FOV, tFov);
        }
    }

    public IEnumerator Do(ICameraProperties a_from, ICameraProperties a_to, float a_time, GoEaseType a_positionEaseType, GoEaseType a_rotationEaseType, GoEaseType a_fovEaseType)
    {        
        var positionEaseFunc = GoTweenUtils.easeFunctionForType(a_positionEaseType);
        var rotationEaseFunc = GoTweenUtils.easeFunctionForType(a_rotationEaseType);
        var fovEaseFunc = GoTweenUtils.easeFunctionForType(a_fovEaseType);
        return Do(a_from, a_to, a_time, positionEaseFunc, rotationEaseFunc, fovEaseFunc);
    }

    public Vector3 Position
    {
        get { return m_position; }
    }

    public Quaternion Rotation
    {
        get { return m_rotation; }
    }

    public Vector2 Distance
    {
        get { return m_distance; }
    }

    public float ListenerDistance
    {
        get { return m_listenerDistance; }
    }

    public float FOV
    {
        get { return m_fov; }
    }

    public void Refresh()
    {
    }

    public GoEaseType PositionEaseType
    {
        get { return m_positionEaseType; }
    }

    public GoEaseType RotationEaseType
    {
        get { return m_rotationEaseType; }
    }

    public GoEaseType FOVEaseType
    {
        get { return m_fovEaseType; }
    }

    public float EaseDuration
    {
        get { return m_easeDuration; }
    }    
}
