// Stand-in for UnityEngine's MonoBehaviour (the engine is absent here): script base with messages, coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of the game's scripts. Messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, ...) are found by
    /// reflection and sent by the frame loop in Engine; see there for the order.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state, driven by Engine.
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableSent;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        // ---- coroutines ----

        /// <summary>Runs the routine at once up to its first yield; it then resumes in the frame loop. Null when the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (m_GameObject == null || isDestroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine, null);
        }

        /// <summary>Starts a coroutine by the name of a method of this script (no or one argument).</summary>
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = Engine.CallMethod(this, methodName, value, true, out bool found);
            if (!found || !(result is IEnumerator routine)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            Coroutine c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (ReferenceEquals(c.routine, routine)) c.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (c.methodName == methodName) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
        }

        // ---- Invoke ----

        /// <summary>Calls the named method of this script after `time` seconds (scaled time), in the frame loop.</summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }
}
