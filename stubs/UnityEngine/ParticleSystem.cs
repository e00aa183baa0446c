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
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] float m_RateOverTime = 10f;

        // Until the game plays or stops it, a playOnAwake system counts as playing while its object is active.
        [NonSerialized] bool m_Controlled;
        [NonSerialized] bool m_Playing;
        [NonSerialized] bool m_Paused;
        [NonSerialized] float m_StartTime;

        public struct MainModule
        {
            readonly ParticleSystem m_Owner;
            internal MainModule(ParticleSystem owner) { m_Owner = owner; }

            public float duration { get { return m_Owner.m_Duration; } set { m_Owner.m_Duration = value; } }
            public bool loop { get { return m_Owner.m_Looping; } set { m_Owner.m_Looping = value; } }
            public bool playOnAwake { get { return m_Owner.m_PlayOnAwake; } set { m_Owner.m_PlayOnAwake = value; } }
            public float startLifetimeMultiplier { get { return m_Owner.m_StartLifetime; } set { m_Owner.m_StartLifetime = value; } }
            public float simulationSpeed { get { return m_Owner.m_SimulationSpeed; } set { m_Owner.m_SimulationSpeed = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_Owner;
            internal EmissionModule(ParticleSystem owner) { m_Owner = owner; }

            public bool enabled { get { return m_Owner.m_EmissionEnabled; } set { m_Owner.m_EmissionEnabled = value; } }
            public float rateOverTimeMultiplier { get { return m_Owner.m_RateOverTime; } set { m_Owner.m_RateOverTime = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Looping; } set { m_Looping = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float playbackSpeed { get { return m_SimulationSpeed; } set { m_SimulationSpeed = value; } }
        public int particleCount { get { return 0; } }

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
        public bool isPaused { get { return m_Controlled && m_Playing && m_Paused; } }
        public bool isStopped { get { return !IsRunning(); } }
        public bool isEmitting { get { return isPlaying && m_EmissionEnabled; } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return IsRunning(); }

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

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem p in Targets(withChildren))
                if (p.IsRunning()) { p.m_Controlled = true; p.m_Playing = true; p.m_Paused = true; }
        }

        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { }

        ParticleSystem[] Targets(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
