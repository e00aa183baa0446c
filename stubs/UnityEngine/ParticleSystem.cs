// Stand-in for UnityEngine's ParticleSystem (the engine is absent here): no particles are simulated; it keeps the playing state the game sets and reads back.
using System;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1,
    }

    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Looping = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] float m_SimulationSpeed = 1f;

        // Until the game plays or stops it, a playOnAwake system counts as playing while its object is active.
        [NonSerialized] bool m_Controlled;
        [NonSerialized] bool m_Playing;
        [NonSerialized] bool m_Paused;
        [NonSerialized] float m_StartTime;

        /// <summary>Seconds since Play (scaled by the simulation speed).</summary>
        public float time
        {
            get { return IsRunning() ? (Time.time - m_StartTime) * m_SimulationSpeed : 0f; }
        }

        bool IsRunning()
        {
            if (!m_Controlled) return m_PlayOnAwake && gameObject != null && gameObject.activeInHierarchy;
            if (!m_Playing) return false;
            if (m_Paused || m_Looping) return true;
            // A one-shot system ends when its last particles would have died.
            float elapsed = (Time.time - m_StartTime) * m_SimulationSpeed;
            if (elapsed < m_Duration + m_StartLifetime) return true;
            m_Playing = false;
            return false;
        }

        public bool isPlaying { get { return IsRunning() && !m_Paused; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren)) p.PlaySelf();
        }

        void PlaySelf()
        {
            if (m_Controlled && m_Playing && m_Paused) { m_Paused = false; return; }
            if (IsRunning() && m_Controlled) return;
            m_Controlled = true;
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.time;
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem p in Targets(withChildren)) { p.m_Controlled = true; p.m_Playing = false; p.m_Paused = false; }
        }

        public void Clear() { }
        public void Clear(bool withChildren) { }

        ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
