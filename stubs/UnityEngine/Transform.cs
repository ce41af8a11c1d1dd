// Stand-in for the engine's UnityEngine.Transform: parent/children hierarchy and local/world pose with real math.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return ReferenceEquals(m_parent, null) ? this : m_parent.root; }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_localRotation; }
            set { m_localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        public Vector3 position
        {
            get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return ReferenceEquals(m_parent, null) ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
            set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return ReferenceEquals(m_parent, null) ? local : m_parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        public void SetParent(Transform a_parent)
        {
            SetParent(a_parent, true);
        }

        public void SetParent(Transform a_parent, bool worldPositionStays)
        {
            if (ReferenceEquals(a_parent, m_parent))
            {
                return;
            }
            for (Transform t = a_parent; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot parent a transform to itself or to its own child.");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            m_parent?.m_children.Remove(this);
            m_parent = a_parent;
            if (!ReferenceEquals(a_parent, null))
            {
                a_parent.m_children.Add(this);
                gameObject.m_scene = a_parent.root.gameObject.m_scene;
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = ReferenceEquals(m_parent, null) ? Vector3.one : m_parent.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (!gameObject.m_isAsset && wasActive != gameObject.activeInHierarchy)
            {
                EngineLoop.HierarchyActiveChanged(gameObject, !wasActive);
            }
        }

        public void SetPositionAndRotation(Vector3 a_position, Quaternion a_rotation)
        {
            position = a_position;
            rotation = a_rotation;
        }

        public Transform GetChild(int a_index)
        {
            return m_children[a_index];
        }

        public int GetSiblingIndex()
        {
            // A root transform always gives 0 here, unlike Unity, which gives its position among
            // the scene's root objects.
            return ReferenceEquals(m_parent, null) ? 0 : m_parent.m_children.IndexOf(this);
        }

        public void SetSiblingIndex(int a_index)
        {
            // Ignored for a root transform in this stub, whereas Unity reorders the scene's root
            // objects.
            if (ReferenceEquals(m_parent, null))
            {
                return;
            }
            List<Transform> siblings = m_parent.m_children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(a_index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Transform Find(string a_name)
        {
            Transform current = this;
            foreach (string part in a_name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform a_parent)
        {
            for (Transform t = this; !ReferenceEquals(t, null); t = t.m_parent)
            {
                if (ReferenceEquals(t, a_parent))
                {
                    return true;
                }
            }
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform child in m_children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        public Vector3 TransformPoint(Vector3 a_position)
        {
            Vector3 p = m_localRotation * Vector3.Scale(m_localScale, a_position) + m_localPosition;
            return ReferenceEquals(m_parent, null) ? p : m_parent.TransformPoint(p);
        }

        public Vector3 TransformPoint(float a_x, float a_y, float a_z)
        {
            return TransformPoint(new Vector3(a_x, a_y, a_z));
        }

        public Vector3 InverseTransformPoint(Vector3 a_position)
        {
            Vector3 p = ReferenceEquals(m_parent, null) ? a_position : m_parent.InverseTransformPoint(a_position);
            p = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
            return new Vector3(Div(p.x, m_localScale.x), Div(p.y, m_localScale.y), Div(p.z, m_localScale.z));
        }

        public Vector3 TransformDirection(Vector3 a_direction)
        {
            return rotation * a_direction;
        }

        public Vector3 InverseTransformDirection(Vector3 a_direction)
        {
            return Quaternion.Inverse(rotation) * a_direction;
        }

        public Vector3 TransformVector(Vector3 a_vector)
        {
            return TransformPoint(a_vector) - TransformPoint(Vector3.zero);
        }

        public Vector3 InverseTransformVector(Vector3 a_vector)
        {
            return InverseTransformPoint(a_vector) - InverseTransformPoint(Vector3.zero);
        }

        public void LookAt(Transform a_target)
        {
            LookAt(a_target.position, Vector3.up);
        }

        public void LookAt(Transform a_target, Vector3 a_worldUp)
        {
            LookAt(a_target.position, a_worldUp);
        }

        public void LookAt(Vector3 a_worldPosition)
        {
            LookAt(a_worldPosition, Vector3.up);
        }

        public void LookAt(Vector3 a_worldPosition, Vector3 a_worldUp)
        {
            Vector3 dir = a_worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir, a_worldUp);
            }
        }

        public void Rotate(Vector3 a_eulers, Space a_relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(a_eulers);
            if (a_relativeTo == Space.Self)
            {
                localRotation = m_localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float a_x, float a_y, float a_z, Space a_relativeTo = Space.Self)
        {
            Rotate(new Vector3(a_x, a_y, a_z), a_relativeTo);
        }

        public void Rotate(Vector3 a_axis, float a_angle, Space a_relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.AngleAxis(a_angle, a_axis);
            if (a_relativeTo == Space.Self)
            {
                localRotation = m_localRotation * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void RotateAround(Vector3 a_point, Vector3 a_axis, float a_angle)
        {
            Quaternion q = Quaternion.AngleAxis(a_angle, a_axis);
            position = a_point + q * (position - a_point);
            rotation = q * rotation;
        }

        public void Translate(Vector3 a_translation, Space a_relativeTo = Space.Self)
        {
            position += a_relativeTo == Space.Self ? TransformDirection(a_translation) : a_translation;
        }

        public void Translate(float a_x, float a_y, float a_z, Space a_relativeTo = Space.Self)
        {
            Translate(new Vector3(a_x, a_y, a_z), a_relativeTo);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy of the child list taken at call time, while Unity's enumerator
            // reads children live by index, so reparenting children during a loop behaves
            // differently.
            return m_children.ToArray().GetEnumerator();
        }

        internal void CopyPose(Transform a_other)
        {
            m_localPosition = a_other.m_localPosition;
            m_localRotation = a_other.m_localRotation;
            m_localScale = a_other.m_localScale;
        }

        private static float Div(float a_a, float a_b)
        {
            return a_b == 0f ? 0f : a_a / a_b;
        }
    }
}
