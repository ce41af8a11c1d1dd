/*
 * Projects a point, or the center of a Bounds, onto a rectangular plane when the point lies behind
 * it. The point is left alone when it is in front of the plane or when the projection falls
 * outside the rectangle. The plane's normal is the transform's forward, and its size is the
 * transform's x and y scale. Enabling and disabling the component adds it to and removes it from
 * PlayerCamera.Instance, but only if that instance exists at that moment.
 */
using UnityEngine;

namespace Fentera.Cameras
{
    public class CameraBoundingBoxRestrictionPlane : MonoBehaviour
    {

        public void Constrain(ref Bounds a_bounds)
        {
            var centerPoint = a_bounds.center;
            this.Constrain(ref centerPoint);
            a_bounds.center = centerPoint;
        }
        public void Constrain(ref Vector3 a_position)
        {
            var t = this.transform;
            var planeNormal = t.forward;
            var pointOnPlane = t.position;

            // The ray runs along the plane normal itself, so for a unit forward vector the dot
            // product below is 1 and the hit is the point dropped straight onto the plane.
            var lineDirection = planeNormal;
 
            // A positive value means the point is behind the plane. With the plane at the origin
            // facing +z, a point at z = -3 gives 3 and is moved to z = 0, while a point at z = 2
            // gives -2 and is left alone.
            float distanceFromOrigin = Vector3.Dot(pointOnPlane - a_position, planeNormal);
 
            //fast reject, possibly still could be on the plane, but could be coming 'from behind'.
            //(use Vector3.dot(planeNormal, lineDirection) > 0 for opposite).
            if (distanceFromOrigin < 0)
               return;
 
            float angleBetweenNormalAndLine = Vector3.Dot(lineDirection, planeNormal);
            if (angleBetweenNormalAndLine.Equals(0) /*reached if scalar was allready near 0 and now is 0.*/)
               return;
 
            float scale = distanceFromOrigin / angleBetweenNormalAndLine;
            
            var pointOnRay = lineDirection * scale;
            var hit = a_position + pointOnRay;
            
            // With no parent and no rotation, a hit 1.5 units right of the center of a plane
            // scaled 4 wide maps to 0.375 locally. It is scaled back to 1.5, which is within the
            // half-width of 2, so it passes.
            var localPoint = t.InverseTransformPoint(hit);
            localPoint.Scale(new Vector3(t.localScale.x, t.localScale.y, t.localScale.z));
            if ((Mathf.Abs(localPoint.x) > (t.localScale.x*0.5f)) ||
                (Mathf.Abs(localPoint.y) > (t.localScale.y*0.5f)))
            {
                //hit point lies outside the bounds of the plane
                return;
            }

            a_position = hit;            
        }

        void OnEnable()
        {
            if (PlayerCamera.Instance)
            {
                PlayerCamera.Instance.Add(this);
            }
        }

        void OnDisable()
        {
            if (PlayerCamera.Instance)
            {
                PlayerCamera.Instance.Remove(this);
            }
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.matrix = Matrix4x4.identity;

            Gizmos.color = new Color(0.8f, 1.0f, 0.0f, 1);
            Gizmos.DrawRay(this.transform.position, this.transform.forward * 5);

            var leftTop = this.transform.position + this.transform.up * (this.transform.localScale.y * 0.5f) + this.transform.right * (this.transform.localScale.x * 0.5f);
            var rightTop = this.transform.position + this.transform.up * (this.transform.localScale.y * 0.5f) - this.transform.right * (this.transform.localScale.x * 0.5f);
            var leftBottom = this.transform.position - this.transform.up * (this.transform.localScale.y * 0.5f) + this.transform.right * (this.transform.localScale.x * 0.5f);
            var rightBottom = this.transform.position - this.transform.up * (this.transform.localScale.y * 0.5f) - this.transform.right * (this.transform.localScale.x * 0.5f);

            Gizmos.DrawLine(leftTop, rightTop);
            Gizmos.DrawLine(rightTop, rightBottom);
            Gizmos.DrawLine(rightBottom, leftBottom);
            Gizmos.DrawLine(leftBottom, leftTop);

            Gizmos.color = new Color(0.8f, 1.0f, 0.0f, 0.2f);

            //this applies transform to all drawing happening after this matrix set
            Gizmos.matrix = Matrix4x4.TRS(this.transform.position, this.transform.localRotation, this.transform.localScale);
            
            Gizmos.DrawCube(Vector3.zero, new Vector3(1.0f, 1.0f, 0.01f));             
        }
    }
}
