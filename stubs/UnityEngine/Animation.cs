// Stand-in for UnityEngine's Animator, Animation and their clips/states and events (the engine is absent here): no playback device; they keep parameters, the played state and timing the game reads back, and clips send their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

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

    /// <summary>A call a clip makes when its time passes `time`; see Animation for how it is sent.</summary>
    public sealed class AnimationEvent
    {
        public AnimationEvent() { }

        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] WrapMode m_WrapMode = WrapMode.Default;
        [NonSerialized] internal AnimationEvent[] m_Events = new AnimationEvent[0];

        public AnimationClip() { }

        /// <summary>Seconds. Settable here so data files can give a clip its length.</summary>
        public float length { get { return m_Length; } set { m_Length = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }

        /// <summary>A copy of the events in time order (kept sorted, as Unity does); data files set them here.</summary>
        public AnimationEvent[] events
        {
            get { return (AnimationEvent[])m_Events.Clone(); }
            set { m_Events = value == null ? new AnimationEvent[0] : value.Where(e => e != null).OrderBy(e => e.time).ToArray(); }
        }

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
        internal float m_EventTime = -1f; // the clip time up to which events were sent (-1: none yet)
        internal bool m_EndPending;   // ran past its end; the events up to the end are still to send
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
                // Moving the time skips the events in between; back to 0, those at 0 are sent again.
                m_EventTime = value > 0f ? value : -1f;
                m_EndPending = false;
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
                m_EndPending = true;
                return false;
            }
        }
    }

    /// <summary>
    /// Legacy animation player: plays named clips; a clip counts as playing until its length has passed. Once a frame
    /// (after the coroutines, before LateUpdate) each playing clip sends the events its time passed since the last
    /// frame (events at 0 when it starts; a looping clip's each time round) to every script on this object that has
    /// the function, with the one parameter the function takes: float, int, string, an Object or the AnimationEvent
    /// (here a bool also takes the int, non-zero for true). Nothing is sent while the object is inactive.
    /// </summary>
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
                if (s != target) StopState(s);
            if (!target.IsRunning) target.time = 0f;
            target.enabled = true;
            Engine.AddAnimation(this);
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in States) StopState(s);
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) StopState(s);
        }

        static void StopState(AnimationState s) { s.m_Playing = false; s.m_PausedTime = 0f; s.m_EndPending = false; }

        /// <summary>Sends the events that the playing clips' time passed (Engine, once a frame); false when none plays any more.</summary>
        internal bool SendEvents()
        {
            bool any = false;
            bool active = enabled && gameObject != null && gameObject.activeInHierarchy;
            foreach (AnimationState s in States.ToArray())
            {
                bool running = s.IsRunning;
                if (!running && !s.m_EndPending) continue;
                any |= running;
                float now = running ? s.time : s.length;
                float from = s.m_EventTime;
                s.m_EventTime = now;
                s.m_EndPending = false;
                AnimationEvent[] events = s.clip != null ? s.clip.m_Events : new AnimationEvent[0];
                float length = s.length;
                if (!active || events.Length == 0 || now <= from) continue;
                WrapMode w = s.EffectiveWrap;
                bool repeats = (w == WrapMode.Loop || w == WrapMode.PingPong) && length > 0f;
                int lastRound = repeats ? Mathf.FloorToInt(now / length) : 0;
                for (int round = repeats ? Mathf.Max(0, Mathf.FloorToInt(from / length)) : 0; round <= lastRound; round++)
                    foreach (AnimationEvent e in events)
                    {
                        float at = e.time + round * length;
                        if (at > from && at <= now && !isDestroyed && gameObject.activeInHierarchy) Engine.SendAnimationEvent(gameObject, e, s.name);
                    }
            }
            return any;
        }

        public void Rewind()
        {
            foreach (AnimationState s in States) s.time = 0f;
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(States).GetEnumerator(); }
    }
}
