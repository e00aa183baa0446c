// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener (the engine is absent here): nothing is heard; they keep what the game sets, and a playing sound lasts its clip's length.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] int m_Frequency = 44100;
        [SerializeField] int m_Channels = 2;

        public AudioClip() { }

        /// <summary>Seconds. Settable here so data files can give a clip its length.</summary>
        public float length { get { return m_Length; } set { m_Length = value; } }
        public int frequency { get { return m_Frequency; } }
        public int channels { get { return m_Channels; } }
        public int samples { get { return (int)(m_Length * m_Frequency); } }
        public bool LoadAudioData() { return true; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_SpatialBlend;

        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_StartTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (m_Loop) return true;
                if (m_Clip != null && time < m_Clip.length) return true;
                m_Playing = false;
                return false;
            }
        }

        public float time
        {
            get { return m_Playing ? (Time.time - m_StartTime) * Math.Abs(m_Pitch) : 0f; }
            set { if (m_Playing) m_StartTime = Time.time - value / (m_Pitch == 0f ? 1f : Math.Abs(m_Pitch)); }
        }

        public void Play()
        {
            if (m_Clip == null) return;
            m_Playing = true;
            m_StartTime = Time.time;
        }

        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); m_StartTime += delay; }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void UnPause() { if (m_Clip != null) m_Playing = true; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        public static float volume { get { return s_Volume; } set { s_Volume = value; } }
        public static bool pause { get; set; }
    }
}
