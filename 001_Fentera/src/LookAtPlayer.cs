/*
 * Turns this object smoothly toward a target after the other per-frame updates, closing a fraction
 * of the remaining angle each frame.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{

    public Transform target;
    public float speed = 1f;

    Transform mTrans;
    // Use this for initialization
    void Start()
    {
        mTrans = transform;
    }
    void LateUpdate()
    {
        if (target != null)
        {
            Vector3 v = target.position - mTrans.position;
            float dist = v.magnitude;

            // Skips near-zero offsets, for which LookRotation has no direction to face.
            if (dist > 0.001f)
            {
                Quaternion after = Quaternion.LookRotation(v);
                mTrans.rotation = Quaternion.Slerp(mTrans.rotation, after, Mathf.Clamp01(speed * Time.deltaTime));

            }
        }

    }
}
