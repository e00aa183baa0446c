// Stand-in for UnityEngine's GameObject (the engine is absent here): components, active state, tags, layers and Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity's PrimitiveType also has Capsule, Cylinder and Plane (1, 2 and 4); this stub has only
    /// Sphere, Cube and Quad.
    /// </summary>
    public enum PrimitiveType { Sphere = 0, Cube = 3, Quad = 5 }

    /// <summary>
    /// Unity's SendMessageOptions also has DontRequireReceiver (1), which this stub lacks, so
    /// callers here cannot ask for a send that skips the no-receiver error.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>A prefab asset (built while Engine.LoadingAsset): outside the scene, never ticked, gets no messages.</summary>
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = Engine.LoadingAsset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            this.components.Add(m_Transform);
            if (!isAsset) Engine.AddSceneObject(this);
            if (components != null) foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// The setter stores any int, unlike Unity, which logs an error and keeps the old layer for
        /// values outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.HierarchyActiveChanged(this, after);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_Transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = AddComponentRaw(componentType);
            if (!isAsset && activeInHierarchy) Engine.ActivateComponent(c);
            return c;
        }

        /// <summary>Creates and attaches the component without sending any message.</summary>
        internal Component AddComponentRaw(Type componentType)
        {
            Component c = (Component)Engine.Construct(componentType, this);
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.isDestroyed && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Collect(typeof(T), false, true).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return Collect(type, true, includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect(type: typeof(T), children: true, includeInactive: includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, true, includeInactive).ToArray(); }

        /// <summary>Components of the type on this object (and its descendants, depth first), skipping inactive objects unless asked.</summary>
        List<Component> Collect(Type type, bool children, bool includeInactive)
        {
            var result = new List<Component>();
            void Walk(GameObject go)
            {
                if (!includeInactive && !go.activeInHierarchy) return;
                foreach (Component c in go.components)
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) result.Add(c);
                if (children)
                    foreach (Transform child in go.m_Transform.m_Children) Walk(child.m_GameObject);
            }
            Walk(this);
            return result;
        }

        // ---- messages ----

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Engine.SendMessageTo(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            void Walk(GameObject go)
            {
                received |= Engine.SendMessageTo(go, methodName, parameter);
                foreach (Transform child in go.m_Transform.m_Children.ToList()) Walk(child.m_GameObject);
            }
            Walk(this);
            if (!received && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----

        /// <summary>An active scene object by name, or by path "a/b" (a leading '/' anchors the path at a root).</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects)
            {
                if (go.isDestroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = t != null && t.m_GameObject.name == parts[i];
                }
                if (ok && (!rooted || t.m_Parent == null)) return go;
            }
            return null;
        }

        /// <summary>A GameObject with a MeshFilter and MeshRenderer (meshes have no content here), named after the primitive.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            MeshFilter filter = go.AddComponent<MeshFilter>();
            filter.sharedMesh = new Mesh { name = type.ToString() };
            // Unity's CreatePrimitive also adds a collider (SphereCollider, BoxCollider or
            // MeshCollider, depending on the type); this stub adds no collider.
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
