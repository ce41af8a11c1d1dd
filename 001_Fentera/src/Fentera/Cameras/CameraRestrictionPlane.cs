/*
 * Stops the player camera's target position from passing behind a rectangular plane by sliding it
 * along the camera's view direction onto the plane. The plane's normal is the transform's forward,
 * and its size is the x and y scale. The target stays unchanged when it is already in front, when
 * the view direction is exactly parallel to the plane, or when the crossing falls outside the
 * rectangle. While enabled the plane is registered with PlayerCamera.Instance, when that instance
 * exists.
 */
using UnityEngine;

namespace Fentera.Cameras
{
    public class CameraRestrictionPlane : MonoBehaviour
    {
        public void Constrain(PlayerCamera a_camera)
        {
            var t = this.transform;
            var planeNormal = t.forward;
            var pointOnPlane = t.position;

            var cameraTransform = a_camera.transform;
            var lineDirection = cameraTransform.forward;
            var linePoint = a_camera.TargetCameraPosition;
 
            // This is the signed distance of the target behind the plane, measured along its
            // normal; a negative value means the target is in front and needs no change.
            float distanceFromOrigin = Vector3.Dot(pointOnPlane - linePoint, planeNormal);
 
            //fast reject, possibly still could be on the plane, but could be coming 'from behind'.
            //(use Vector3.dot(planeNormal, lineDirection) > 0 for opposite).
            if (distanceFromOrigin < 0)
               return;
 
            float angleBetweenNormalAndLine = Vector3.Dot(lineDirection, planeNormal);
            if (angleBetweenNormalAndLine.Equals(0) /*reached if scalar was allready near 0 and now is 0.*/)
               return;
 
            // Dividing by the cosine between the view and the normal gives the distance to travel
            // along the view ray. A target 4 units behind the plane, viewed 60 degrees off the
            // normal, gives a cosine of 0.5 and moves 8 units along the ray. A view facing away
            // from the normal gives a negative cosine and moves the target backward along the ray.
            float scale = distanceFromOrigin / angleBetweenNormalAndLine;

            var pointOnRay = lineDirection*scale;
            
            var hit = linePoint + pointOnRay;
            
            var localPoint = t.InverseTransformPoint(hit);
            localPoint.Scale(new Vector3(t.localScale.x, t.localScale.y, t.localScale.z));
            if ((Mathf.Abs(localPoint.x) > (t.localScale.x*0.5f)) ||
                (Mathf.Abs(localPoint.y) > (t.localScale.y*0.5f)))
            {
                //hit point lies outside the bounds of the plane
                return;
            }
            
            a_camera.TargetCameraPosition = hit;            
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

            Gizmos.color = new Color(0.1f, 1.0f, 0.3f, 1);
            Gizmos.DrawRay(this.transform.position, this.transform.forward * 5);

            var leftTop = this.transform.position + this.transform.up * (this.transform.localScale.y * 0.5f) + this.transform.right * (this.transform.localScale.x * 0.5f);
            var rightTop = this.transform.position + this.transform.up * (this.transform.localScale.y * 0.5f) - this.transform.right * (this.transform.localScale.x * 0.5f);
            var leftBottom = this.transform.position - this.transform.up * (this.transform.localScale.y * 0.5f) + this.transform.right * (this.transform.localScale.x * 0.5f);
            var rightBottom = this.transform.position - this.transform.up * (this.transform.localScale.y * 0.5f) - this.transform.right * (this.transform.localScale.x * 0.5f);

            Gizmos.DrawLine(leftTop, rightTop);
            Gizmos.DrawLine(rightTop, rightBottom);
            Gizmos.DrawLine(rightBottom, leftBottom);
            Gizmos.DrawLine(leftBottom, leftTop);

            Gizmos.color = new Color(0.1f, 1.0f, 0.3f, 0.2f);

            //this applies transform to all drawing happening after this matrix set
            Gizmos.matrix = Matrix4x4.TRS(this.transform.position, this.transform.localRotation, this.transform.localScale);
            
            Gizmos.DrawCube(Vector3.zero, new Vector3(1.0f, 1.0f, 0.01f));             
        }
    }
}
