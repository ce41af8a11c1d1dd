using System;
using System.Collections;
using UnityEngine;

namespace Fentera.Particles.Forces
{
    /// <summary>
    /// Pulls card particles onto a ring around this transform and sends them round it. Particle i
    /// of SlotCount has its own place on the ring; Spread is the share of the ring the places
    /// cover, Phase turns the whole ring, and Speed turns it over time. The particles face along
    /// the ring.
    /// </summary>
    public class CardParticleOrbitForce : CardParticleBaseForce
    {
        public enum OrbitProperty
        {
            Radius,
            Height,
            Speed,
            Spread,
            Attraction,
        }

        /// <summary>
        /// One property tween to start on an orbit force, set up in the inspector.
        /// </summary>
        [Serializable]
        public class OrbitPropertyTween
        {
            public OrbitProperty Property;
            public float StartValue;
            public float EndValue;
            public float Duration = 1f;
            public GoEaseType Ease = GoEaseType.Linear;
        }

        [SerializeField] private float m_radius = 1f;

        /// <summary>
        /// Height of the wave the ring makes, so the cards rise and fall as they go round.
        /// </summary>
        [SerializeField] private float m_height = 0.1f;

        /// <summary>
        /// Degrees per second the ring turns.
        /// </summary>
        [SerializeField] private float m_speed = 45f;

        [SerializeField] [Range(0f, 1f)] private float m_spread = 1f;

        /// <summary>
        /// How hard a particle is pulled to its place (per second squared per metre).
        /// </summary>
        [SerializeField] private float m_attraction = 20f;

        /// <summary>
        /// Share of a particle's velocity kept each second, so it settles on its place.
        /// </summary>
        [SerializeField] [Range(0f, 1f)] private float m_damping = 0.05f;

        private float m_phase;
        private int m_slotCount = 1;
        private Coroutine[] m_tweens = new Coroutine[Enum.GetValues(typeof(OrbitProperty)).Length];

        public int SlotCount
        {
            get { return m_slotCount; }
            set { m_slotCount = Mathf.Max(1, value); }
        }

        /// <summary>
        /// Degrees the ring is turned by.
        /// </summary>
        public float Phase
        {
            get { return m_phase; }
            set { m_phase = value; }
        }

        public float GetProperty(OrbitProperty a_property)
        {
            switch (a_property)
            {
                case OrbitProperty.Radius: return m_radius;
                case OrbitProperty.Height: return m_height;
                case OrbitProperty.Speed: return m_speed;
                case OrbitProperty.Spread: return m_spread;
                default: return m_attraction;
            }
        }

        public void SetProperty(OrbitProperty a_property, float a_value)
        {
            switch (a_property)
            {
                case OrbitProperty.Radius: m_radius = a_value; break;
                case OrbitProperty.Height: m_height = a_value; break;
                case OrbitProperty.Speed: m_speed = a_value; break;
                case OrbitProperty.Spread: m_spread = Mathf.Clamp01(a_value); break;
                default: m_attraction = a_value; break;
            }
        }

        /// <summary>
        /// Moves one property of a_force from a_start to a_end over a_duration seconds with the
        /// given ease; a newer tween of the same property replaces a running one.
        /// </summary>
        public static void TweenProperty(CardParticleOrbitForce a_force, OrbitProperty a_property, float a_start, float a_end, float a_duration, GoEaseType a_ease)
        {
            if (a_force == null)
            {
                return;
            }

            int slot = (int)a_property;
            if (a_force.m_tweens[slot] != null)
            {
                a_force.StopCoroutine(a_force.m_tweens[slot]);
                a_force.m_tweens[slot] = null;
            }

            a_force.SetProperty(a_property, a_start);
            if (a_duration <= 0f || !a_force.isActiveAndEnabled)
            {
                a_force.SetProperty(a_property, a_end);
                return;
            }

            a_force.m_tweens[slot] = a_force.StartCoroutine(a_force.Tween(a_property, a_start, a_end, a_duration, a_ease));
        }

        private IEnumerator Tween(OrbitProperty a_property, float a_start, float a_end, float a_duration, GoEaseType a_ease)
        {
            Func<float, float, float, float, float> ease = GoTweenUtils.easeFunctionForType(a_ease);
            float time = 0f;
            while (time < a_duration)
            {
                time += Time.deltaTime;
                float t = Mathf.Min(time, a_duration);
                SetProperty(a_property, ease(t, a_start, a_end - a_start, a_duration));
                yield return null;
            }
            SetProperty(a_property, a_end);
            m_tweens[(int)a_property] = null;
        }

        private void Update()
        {
            m_phase = Mathf.Repeat(m_phase + m_speed * Time.deltaTime, 360f);
        }

        /// <summary>
        /// The place of slot a_index on the ring, in world space.
        /// </summary>
        public Vector3 GetSlotPosition(int a_index)
        {
            float angle = GetSlotAngle(a_index) * Mathf.Deg2Rad;
            Vector3 local = new Vector3(Mathf.Cos(angle) * m_radius, Mathf.Sin(angle * 3f) * m_height, Mathf.Sin(angle) * m_radius);
            return transform.TransformPoint(local);
        }

        /// <summary>
        /// Facing along the ring at slot a_index, in world space.
        /// </summary>
        public Quaternion GetSlotRotation(int a_index)
        {
            float angle = GetSlotAngle(a_index) * Mathf.Deg2Rad;
            Vector3 tangent = new Vector3(-Mathf.Sin(angle), 0f, Mathf.Cos(angle));
            return transform.rotation * Quaternion.LookRotation(tangent, Vector3.up);
        }

        private float GetSlotAngle(int a_index)
        {
            return m_phase + 360f * m_spread * ((float)a_index / m_slotCount);
        }

        /// <summary>
        /// Accelerates particle a_index towards its place on the ring and turns it to face along
        /// the ring.
        /// </summary>
        public override void Apply(ref CardParticle a_particle, int a_index, float a_deltaTime)
        {
            // A particle that was never given a rotation holds the zero quaternion.
            Quaternion rotation = a_particle.Rotation;
            if (rotation.x == 0f && rotation.y == 0f && rotation.z == 0f && rotation.w == 0f)
            {
                a_particle.Rotation = Quaternion.identity;
            }

            Vector3 target = GetSlotPosition(a_index);
            a_particle.Velocity += (target - a_particle.Position) * (m_attraction * a_deltaTime);
            a_particle.Velocity *= Mathf.Pow(m_damping, a_deltaTime);
            a_particle.Rotation = Quaternion.Slerp(a_particle.Rotation, GetSlotRotation(a_index), Mathf.Clamp01(a_deltaTime * 5f));
        }
    }
}
