/*
 * Geometry helpers. They find the closest point on a box or sphere collider to a world position,
 * and snap a transform's height onto the navigation mesh by sampling points down a vertical ray.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public static class PhysicsUtils
{
    public static Vector3 GetClosestPoint(Vector3 a_worldPosition, Collider a_collider)
    {
        // Dispatches on the concrete collider type; any collider that is neither a box nor a
        // sphere throws NotSupportedException.
        BoxCollider boxCol = a_collider as BoxCollider;
        if (boxCol != null)
        {
            return GetClosestPoint(a_worldPosition, boxCol);
        }

        SphereCollider sphereCol = a_collider as SphereCollider;
        if (sphereCol != null)
        {
            return GetClosestPoint(a_worldPosition, sphereCol);
        }

        throw new NotSupportedException(String.Format("Collider of type ({0}) is not supported!", a_collider.GetType().ToString()));
    }

    private static Vector3 GetClosestPoint(Vector3 a_worldPosition, BoxCollider a_collider)
    {
        Vector3 halfSize = a_collider.size * 0.5f;

        // Works in the collider's local space, where the box is axis aligned. Clamping each axis
        // between center minus and center plus half the size gives the nearest point, and a
        // position already inside comes back unchanged.
        Vector3 closestPoint = a_collider.transform.InverseTransformPoint(a_worldPosition);
        closestPoint = Vector3.Max(closestPoint, (a_collider.center - halfSize)); 
        closestPoint = Vector3.Min(closestPoint, (a_collider.center + halfSize));

        return a_collider.transform.TransformPoint(closestPoint);
    }

    private static Vector3 GetClosestPoint(Vector3 a_worldPosition, SphereCollider a_collider)
    {
        // Scales the direction from the transform's position out to the radius, so positions
        // inside the sphere also map onto its surface.
        return (a_collider.transform.position + (a_worldPosition - a_collider.transform.position).normalized * a_collider.radius);
    }

    public static void ClampTransformYToNavMesh(Transform a_transform)
    {
        float yPadding = 20f;
        Vector3 hitPoint;

        // The ray starts 10 units above the transform and searches 20 units down, covering 10
        // units above and 10 below it.
        Vector3 radiusOffsetUp = new Vector3(0, yPadding / 2, 0);
        Ray ray = new Ray(a_transform.position + radiusOffsetUp, Vector3.down);

        if(NavMeshRaycast(ray, yPadding, 2f, out hitPoint))
        {
            // Only y changes. If no sample finds navmesh, the transform stays where it was.
            a_transform.position = new Vector3(a_transform.position.x, hitPoint.y, a_transform.position.z);
        }
    }

    private static bool NavMeshRaycast(Ray ray, float distance, float radius, out Vector3 hitPoint)
    {
        // Determine the number of possible hits
        int spheres = Mathf.RoundToInt(distance / (radius * 2));

        for (int i = 0; i < spheres; i++)
        {
            Vector3 origin = ray.GetPoint(radius + (radius * 2) * i);
            NavMeshHit hit;

            var valid = NavMesh.SamplePosition(origin, out hit, radius, NavMesh.AllAreas);

            if (valid)
            {
                hitPoint = hit.position;
                return true;
            }
        }

        hitPoint = Vector3.zero;

        return false;
    }
}
