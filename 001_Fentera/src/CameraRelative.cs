/*
 * Keeps an object's apparent size constant while moving it toward or away from a camera. Cache
 * records the current camera distance and scale. Apply puts the object m_distance along its line
 * from the camera and scales it by m_distance over the cached distance. Start applies a stored
 * cache if there is one, or takes a new one.
 */
using UnityEngine;

public class CameraRelative : MonoBehaviour
{
    [SerializeField] private Camera m_camera;
    [SerializeField] private float m_distance;
    [SerializeField] private float m_cachedDistance;
    [SerializeField] private Vector3 m_cachedScale;
    [SerializeField] private bool m_cache;
    
    public Camera Camera
    {
        get { return (m_camera != null) ? m_camera : ObjectUtils.GetParent<Camera>(this.transform); }
    }

    public float Distance
    {
        get { return m_distance; }
    }

    public bool HasCache
    {
        get { return m_cache;}
    }

    void Start()
    {
        if (m_cache)
        {
            this.Apply();
        }
        else
        {
            this.Cache();
        }
    }
	
    public void Cache()
    {
        var cam = this.Camera;
        if (cam != null)
        {
            m_cache = true;
            m_distance = m_cachedDistance = Vector3.Distance(cam.transform.position, this.transform.position);
            m_cachedScale = this.transform.localScale;
        }
    }

    public void Apply()
    {
        if (m_cache)
        {
            var cam = this.Camera;
            if (cam != null)
            {
                // For example, a cached distance of 10 and scale of 1 with m_distance 5 give a
                // ratio of 0.5, so the object moves to 5 units from the camera and scales to 0.5;
                // Revert brings the ratio back to 1.
                var ratio = m_distance / m_cachedDistance;
                var direction = (this.transform.position - cam.transform.position).normalized;
                this.transform.position = cam.transform.position + direction * m_distance;
                this.transform.localScale = new Vector3(m_cachedScale.x * ratio, m_cachedScale.y * ratio, m_cachedScale.z * ratio);
            }
        }
    }

    public void Revert()
    {
        m_distance = m_cachedDistance;
        this.Apply();
    }
}
