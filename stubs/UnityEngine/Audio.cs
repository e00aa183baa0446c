// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener (the engine is absent here): nothing is heard; they keep what the game sets, and a playing sound lasts its clip's length.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;

        public AudioClip() { }

        /// <summary>Seconds. Settable here so data files can give a clip its length.</summary>
        public float length { get { return m_Length; } set { m_Length = value; } }
    }
}
