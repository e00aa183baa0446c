// Stand-in for UnityEngine's Animator, Animation and their clips/states (the engine is absent here): no playback device; they keep parameters, the played state and timing the game reads back.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_Name;
        internal int m_Path;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;

        public int shortNameHash { get { return m_Name; } }
        public float length { get { return m_Length; } }
        public float speedMultiplier { get { return 1f; } }
    }

    /// <summary>
    /// Keeps the parameters set on it and the state last started with Play/CrossFade on each layer. There is no
    /// state machine: triggers are remembered (until reset or consumed by Play), they do not move to a state.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField] float m_Speed = 1f;
        [SerializeField] bool m_HasTransformHierarchy = true;

        [NonSerialized] HashSet<int> m_Triggers = new HashSet<int>();
        [NonSerialized] Dictionary<int, AnimatorStateInfo> m_States = new Dictionary<int, AnimatorStateInfo>();

        /// <summary>False after AnimatorUtility.OptimizeTransformHierarchy.</summary>
        public bool hasTransformHierarchy { get { return m_HasTransformHierarchy; } internal set { m_HasTransformHierarchy = value; } }

        public bool isInitialized { get { return true; } }

        // ---- hashing ----

        static uint[] s_Crc;

        /// <summary>CRC-32 of the name: stable across runs, as the engine's hashes are.</summary>
        public static int StringToHash(string name)
        {
            if (s_Crc == null)
            {
                uint[] t = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[i] = c;
                }
                s_Crc = t;
            }
            uint crc = 0xFFFFFFFFu;
            if (name != null)
                foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
                    crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        // ---- parameters ----

        [NonSerialized] Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        [NonSerialized] Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        [NonSerialized] Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();

        /// <summary>Playback speed of every layer.</summary>
        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        public void SetTrigger(int id) { m_Triggers.Add(id); }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }

        // A parameter never set reads as its type's default, as an undeclared one would.
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(int id) { int v; return m_Ints.TryGetValue(id, out v) ? v : 0; }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(int id) { bool v; return m_Bools.TryGetValue(id, out v) && v; }

        /// <summary>Stand-in only: whether a trigger is set and not yet reset.</summary>
        public bool IsTriggerSet(int id) { return m_Triggers.Contains(id); }

        // ---- states ----

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // A dotted name is a full path ("Base Layer.Idle"); its last part is the short name.
            string shortName = stateName ?? "";
            int dot = shortName.LastIndexOf('.');
            if (dot >= 0) shortName = shortName.Substring(dot + 1);
            string fullPath = dot >= 0 ? stateName : "Base Layer." + stateName;
            SetState(StringToHash(shortName), StringToHash(fullPath), layer, normalizedTime);
        }

        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { SetState(stateNameHash, stateNameHash, layer, normalizedTime); }

        void SetState(int shortHash, int pathHash, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            AnimatorStateInfo prev;
            bool had = m_States.TryGetValue(layer, out prev);
            AnimatorStateInfo s = new AnimatorStateInfo();
            s.m_Name = shortHash;
            s.m_Path = pathHash;
            s.m_Speed = m_Speed;
            s.m_Length = 1f;
            // Negative infinity keeps the time of a state that is already playing, else starts it from 0.
            if (float.IsNegativeInfinity(normalizedTime)) s.m_NormalizedTime = had && prev.m_Name == shortHash ? prev.m_NormalizedTime : 0f;
            else s.m_NormalizedTime = normalizedTime;
            m_States[layer] = s;
        }

        /// <summary>The state last played on the layer (a zero hash when none was).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo s;
            if (m_States.TryGetValue(layerIndex, out s)) return s;
            s = new AnimatorStateInfo();
            s.m_Speed = 1f;
            return s;
        }

        /// <summary>No transitions run here, so there is never a next state.</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

        public bool IsInTransition(int layerIndex) { return false; }

        public void Update(float deltaTime) { }
    }

    public static class AnimatorUtility
    {
        /// <summary>State only: marks the animators under the object as having no transform hierarchy.</summary>
        public static void OptimizeTransformHierarchy(GameObject go, string[] exposedTransforms)
        {
            if (go == null) return;
            foreach (Animator a in go.GetComponentsInChildren<Animator>(true)) a.hasTransformHierarchy = false;
        }

        public static void DeoptimizeTransformHierarchy(GameObject go)
        {
            if (go == null) return;
            foreach (Animator a in go.GetComponentsInChildren<Animator>(true)) a.hasTransformHierarchy = true;
        }
    }

    public class AnimationClip : Object
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] WrapMode m_WrapMode = WrapMode.Default;

        public AnimationClip() { }

        /// <summary>Seconds. Settable here so data files can give a clip its length.</summary>
        public float length { get { return m_Length; } set { m_Length = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        /// <summary>No curves here: sampling changes nothing.</summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    /// <summary>Playback of one clip in an Animation; time follows Time.time while it plays.</summary>
    public sealed class AnimationState
    {
        readonly Animation m_Owner;
        internal bool m_Playing;
        internal float m_StartTime;   // Time.time when time was last 0 (at speed 1)
        internal float m_PausedTime;  // time while not playing
        float m_Speed = 1f;

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            m_Owner = owner;
            this.name = name;
            this.clip = clip;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
            weight = 1f;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }

        public bool enabled
        {
            get { return m_Playing; }
            set { if (value && !m_Playing) { m_StartTime = Time.time - m_PausedTime / Speed0(); m_Playing = true; } else if (!value && m_Playing) { m_PausedTime = time; m_Playing = false; } }
        }

        float Speed0() { return m_Speed == 0f ? 1f : m_Speed; }

        internal WrapMode EffectiveWrap
        {
            get
            {
                if (wrapMode != WrapMode.Default) return wrapMode;
                return m_Owner.wrapMode;
            }
        }

        /// <summary>Seconds into the clip.</summary>
        public float time
        {
            get { return m_Playing ? (Time.time - m_StartTime) * m_Speed : m_PausedTime; }
            set
            {
                m_PausedTime = value;
                if (m_Playing) m_StartTime = Time.time - value / Speed0();
            }
        }

        /// <summary>Once/Default clips end after their length; Loop/PingPong/ClampForever keep playing until stopped.</summary>
        internal bool IsRunning
        {
            get
            {
                if (!m_Playing) return false;
                WrapMode w = EffectiveWrap;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                if (time < length) return true;
                m_Playing = false;
                m_PausedTime = 0f;
                return false;
            }
        }
    }

    /// <summary>Legacy animation player: plays named clips; a clip counts as playing until its length has passed.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
        [SerializeField] WrapMode m_WrapMode = WrapMode.Default;

        [NonSerialized] List<AnimationState> m_States;

        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        List<AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new List<AnimationState>();
                    if (m_Animation != null) m_States.Add(new AnimationState(this, m_Animation.name, m_Animation));
                    foreach (AnimationClip c in m_Animations)
                        if (c != null && Find(c.name) == null) m_States.Add(new AnimationState(this, c.name, c));
                }
                return m_States;
            }
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in m_States) if (s.name == name) return s;
            return null;
        }

        public AnimationState this[string name]
        {
            get { List<AnimationState> st = States; return Find(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States) if (s.IsRunning) return true;
                return false;
            }
        }

        public bool Play() { return m_Animation != null && Play(m_Animation.name); }

        /// <summary>Starts the named clip from its beginning and stops the others; false when there is no such clip.</summary>
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in States)
                if (s != target) { s.m_Playing = false; s.m_PausedTime = 0f; }
            if (!target.IsRunning) target.time = 0f;
            target.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in States) { s.m_Playing = false; s.m_PausedTime = 0f; }
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) { s.m_Playing = false; s.m_PausedTime = 0f; }
        }

        public void Rewind()
        {
            foreach (AnimationState s in States) s.time = 0f;
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(States).GetEnumerator(); }
    }
}
