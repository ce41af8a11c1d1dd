using UnityEngine;

/// <summary>
/// One move of a transform: where it starts, where it lands (local to Parent when a parent is
/// set, otherwise in world space), how long it takes and along which flight path. A
/// MotionController plays it and marks it Completed.
/// </summary>
public class MotionTarget
{
    public delegate void TargetDelegate(MotionController a_motionController, MotionTarget a_motionTarget);

    public Transform Transform;
    public Transform Parent;

    /// <summary>
    /// World pose the move starts from; the controller fills these in when the move begins.
    /// </summary>
    public Vector3 FromPosition;
    public Quaternion FromRotation = Quaternion.identity;
    public Vector3 FromScale = Vector3.one;

    public Vector3 ToPosition;
    public Quaternion ToRotation = Quaternion.identity;
    public Vector3 ToScale = Vector3.one;

    public float Duration;
    public float Delay;
    public FlightPath FlightPath;

    /// <summary>
    /// A transition that is skipped makes the move land at once.
    /// </summary>
    public ITransition Transition;

    public TargetDelegate Callback;

    /// <summary>
    /// Set once the move has landed, was completed early, or was cancelled or replaced.
    /// </summary>
    public bool Completed;

    /// <summary>
    /// The landing position in world space.
    /// </summary>
    public Vector3 WorldToPosition
    {
        get { return (Parent != null) ? Parent.TransformPoint(ToPosition) : ToPosition; }
    }

    /// <summary>
    /// The landing rotation in world space.
    /// </summary>
    public Quaternion WorldToRotation
    {
        get { return (Parent != null) ? Parent.rotation * ToRotation : ToRotation; }
    }
}
