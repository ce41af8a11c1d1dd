/*
 * A serializable copy of a Transform's world position and rotation, taken once at construction.
 */
using System;
using UnityEngine;

[Serializable]
public class TransformInfo
{
    public Vector3		position;
    public Quaternion	rotation;

    public TransformInfo()
    {

    }

    public TransformInfo(Transform transform)
    {
        this.position   = transform.position;
        this.rotation   = transform.rotation;
    }
}
