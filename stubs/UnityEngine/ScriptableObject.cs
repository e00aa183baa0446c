// Stand-in for UnityEngine's ScriptableObject (the engine is absent here): a data asset; CreateInstance sends Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Engine.Construct(type, null);
            Engine.CallMethod(so, "Awake", null, false, out _);
            Engine.CallMethod(so, "OnEnable", null, false, out _);
            return so;
        }
    }
}
