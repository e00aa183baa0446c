// Stand-in for the engine's object cloning behind Object.Instantiate (the engine is absent here): a deep copy of serialized state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate of a GameObject or Component copies the whole GameObject hierarchy: names, active flags, layers, tags,
    /// local poses, components (made with their constructors, so field initializers run) and their serialized fields
    /// (public or [SerializeField]; not static, readonly, const or [NonSerialized]; of a type Unity serializes).
    /// References to Objects inside the copied hierarchy point at the copies; others are kept. Arrays, List&lt;T&gt; and
    /// [Serializable] plain classes/structs are copied deeply (depth limit 10, as Unity's). Values Unity does not serialize
    /// (dictionaries, delegates, interfaces...) keep whatever the copy's own initializers made. Plain data classes of the
    /// stand-in itself (AnimationCurve, EventDelegate...) have all their fields copied, as they stand for native data.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10;

        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var made = new List<GameObject>();
            bool wasLoading = Engine.LoadingAsset;
            Engine.LoadingAsset = true;  // built as assets: no messages until the copy is complete
            GameObject root;
            try
            {
                root = CloneTree(srcRoot, null, map, pairs, made);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            }
            finally { Engine.LoadingAsset = wasLoading; }

            root.name = srcRoot.name + "(Clone)";
            Transform rt = root.m_Transform, st = srcRoot.m_Transform;
            if (parent == null)
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
            }
            else if (worldPositionStays && !position.HasValue)
            {
                rt.localPosition = st.position;
                rt.localRotation = st.rotation;
                rt.localScale = st.lossyScale;
                rt.SetParent(parent, true);
            }
            else rt.SetParent(parent, false);  // the original's local pose, now relative to the parent
            if (position.HasValue)
            {
                rt.position = position.Value;
                rt.rotation = rotation ?? Quaternion.identity;
            }

            if (!wasLoading)
            {
                foreach (GameObject g in made)
                {
                    g.isAsset = false;
                    Engine.AddSceneObject(g);
                }
                if (root.activeInHierarchy) Engine.ActivateTree(root);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> made)
        {
            var go = new GameObject(src.name);
            made.Add(go);
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            Transform t = go.m_Transform, s = src.m_Transform;
            t.localPosition = s.localPosition;
            t.localRotation = s.localRotation;
            t.localScale = s.localScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.isDestroyed) continue;
                Component d = go.AddComponentRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)d).m_Enabled = b.m_Enabled;
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in s.m_Children) CloneTree(child.m_GameObject, t, map, pairs, made);
            return go;
        }

        /// <summary>Instantiate of an asset that is not a GameObject/Component (ScriptableObject, Material, Mesh...).</summary>
        static Object CloneAsset(Object original)
        {
            var copy = (Object)Engine.Construct(original.GetType(), null);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject)
            {
                Engine.CallMethod(copy, "Awake", null, false, out _);
                Engine.CallMethod(copy, "OnEnable", null, false, out _);
            }
            return copy;
        }

        static bool IsEngineBase(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(ValueType);
        }

        /// <summary>Copies the serialized fields of src (declared on its type and bases) into dst (a box when a struct).</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (!IsSerializedField(f)) continue;
                    if (TryCopy(f.GetValue(src), map, depth, out object copy)) f.SetValue(dst, copy);
                }
            }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            // Plain engine data classes of the stand-in (AnimationCurve, ...) stand for native data: all their fields count.
            bool engineData = f.DeclaringType.Assembly == typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(f.DeclaringType);
            if (!f.IsPublic && !engineData && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        static readonly Dictionary<Type, bool> serializable = new Dictionary<Type, bool>();

        static bool IsSerializableType(Type t)
        {
            if (serializable.TryGetValue(t, out bool ok)) return ok;
            serializable[t] = false; // guards recursion
            ok = Compute(t);
            serializable[t] = ok;
            return ok;
        }

        static bool Compute(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t == typeof(object)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (IsSystemType(t)) return false;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
            return !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsSystemType(Type t)
        {
            string ns = t.Namespace ?? "";
            return t.Assembly == typeof(object).Assembly || ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal);
        }

        /// <summary>The copy of a serialized value; false when the value is not one Unity serializes (the destination keeps its own).</summary>
        static bool TryCopy(object v, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = v;
            if (v == null) return true;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out object mapped)) copy = mapped;
                return true;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
            if (!IsSerializableType(t)) return false;
            if (depth >= MaxDepth) { copy = null; return !t.IsValueType; }

            if (v is Array arr)
            {
                Array result = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                    result.SetValue(TryCopy(arr.GetValue(i), map, depth + 1, out object e) ? e : arr.GetValue(i), i);
                copy = result;
                return true;
            }
            if (v is IList list && t.IsGenericType)
            {
                var result = (IList)Activator.CreateInstance(t);
                foreach (object item in list) result.Add(TryCopy(item, map, depth + 1, out object e) ? e : item);
                copy = result;
                return true;
            }
            if (t.IsValueType)
            {
                if (t.Namespace == "UnityEngine" || t.Assembly == typeof(Object).Assembly) return true; // math and engine structs: plain data
                object box = v; // GetValue gave a fresh box
                CopyFields(v, box, map, depth + 1);
                copy = box;
                return true;
            }
            object instance;
            try { instance = Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { instance = RuntimeHelpers.GetUninitializedObject(t); }
            CopyFields(v, instance, map, depth + 1);
            copy = instance;
            return true;
        }
    }
}
