// Stand-in for UnityEngine's Object (the engine is absent here): identity, names, null-on-destroy, Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. A destroyed Object compares equal to null, as in Unity.</summary>
    public class Object
    {
        static int nextInstanceId;
        readonly int instanceId = ++nextInstanceId;
        string m_Name = "";

        /// <summary>True once the object has really been destroyed (end of frame, or DestroyImmediate).</summary>
        internal bool isDestroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other == null ? isDestroyed : ReferenceEquals(this, other); }
        public override string ToString() { return isDestroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.isDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, true, null, null); }

        // ---- Destroy ----

        /// <summary>Destroys the object at the end of the current frame (of the next frame when called between frames).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>Destroys the object at the end of the first frame at least t seconds (scaled time) from now.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead."); return; }
            if (IsAsset(obj)) return; // assets are not destroyed at run time
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead."); return; }
            if (IsAsset(obj) && !allowDestroyingAssets) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            Engine.DestroyNow(obj);
        }

        static bool IsAsset(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            return go != null && go.isAsset;
        }

        /// <summary>Keeps the object's root alive across SceneManager.LoadScene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.dontDestroyOnLoad = true;
        }

        // ---- Find ----

        /// <summary>The first live component (or GameObject) of the type on an active scene object; null when none.</summary>
        public static Object FindObjectOfType(Type type) { return FindAll(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindAll(typeof(T)).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).Cast<T>().ToArray(); }

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in Engine.SceneObjects.ToList())
            {
                if (go.isDestroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.components.ToList())
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
