// Stand-in for UnityEngine.Events (the engine is absent here): UnityEvent with runtime listeners, and the inspector-made calls of methods without arguments that data files set.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners added at run time; they are not serialized, so an Instantiate copy starts with none.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> m_Listeners = new List<Delegate>();

        /// <summary>The calls set in the inspector (here in data files); Invoke makes them before the listeners'.</summary>
        [SerializeField] internal PersistentCall[] m_PersistentCalls = new PersistentCall[0];

        internal List<Delegate> Listeners { get { return m_Listeners ?? (m_Listeners = new List<Delegate>()); } }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Listeners.Add(call); }

        public void Invoke()
        {
            foreach (PersistentCall c in m_PersistentCalls) c.Invoke();
            foreach (Delegate d in Listeners.ToArray()) ((UnityAction)d)();
        }
    }

    /// <summary>A call set in the inspector: the target's method of that name that takes no argument.</summary>
    [Serializable]
    internal class PersistentCall
    {
        [SerializeField] Object m_Target;
        [SerializeField] string m_MethodName;

        internal void Invoke()
        {
            if (m_Target != null) m_Target.GetType().GetMethod(m_MethodName, Type.EmptyTypes).Invoke(m_Target, null);
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Listeners.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Listeners.ToArray()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }
}
