// Stand-in for UnityEngine's JsonUtility (the engine is absent here): JSON read into plain serializable objects with Unity's field rules, parsed by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity's rules: the top level is an object; the fields read and written are the instance fields
    /// (own and inherited) that are public or [SerializeField], not static, const, readonly or
    /// [NonSerialized], of a type Unity serializes: primitives, enums (as numbers), string, arrays and
    /// List&lt;T&gt; of those (not of arrays or lists), [Serializable] classes and structs, and the engine's
    /// structs (Vector3, Color...). Keys missing from the JSON leave the field as the constructor made it;
    /// unknown keys are ignored; a null for a class field gives a new default instance, for an array or
    /// list an empty one. Object references and other types are skipped. Nesting stops at depth 10.
    /// </summary>
    public static class JsonUtility
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10;

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                return ReadObject(doc.RootElement, type, 0);
            }
        }

        // ================= fields =================

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.Name.Contains("<")) continue; // compiler-made backing fields
                    if (IsSerializable(f.FieldType, true)) yield return f;
                }
        }

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.Assembly == typeof(object).Assembly) return false;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // ================= reading =================

        static object ReadObject(JsonElement e, Type type, int depth)
        {
            object obj = NewInstance(type);
            if (depth >= MaxDepth || e.ValueKind != JsonValueKind.Object) return obj;
            foreach (FieldInfo f in SerializedFields(type))
            {
                JsonElement value;
                if (!e.TryGetProperty(f.Name, out value)) continue;
                object result;
                if (TryRead(value, f.FieldType, depth + 1, out result)) f.SetValue(obj, result);
            }
            return obj;
        }

        static bool TryRead(JsonElement e, Type t, int depth, out object result)
        {
            result = null;
            if (t == typeof(string))
            {
                if (e.ValueKind == JsonValueKind.String) result = e.GetString();
                else if (e.ValueKind == JsonValueKind.Null) result = null;
                else if (e.ValueKind == JsonValueKind.Object || e.ValueKind == JsonValueKind.Array) return false;
                else result = e.GetRawText();
                return true;
            }
            if (t == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) { result = e.GetBoolean(); return true; }
                if (e.ValueKind == JsonValueKind.Number) { result = e.GetDouble() != 0; return true; }
                return false;
            }
            if (t.IsPrimitive || t.IsEnum)
            {
                string text;
                if (e.ValueKind == JsonValueKind.Number) text = e.GetRawText();
                else if (e.ValueKind == JsonValueKind.String) text = e.GetString();
                else return false;
                Type target = t.IsEnum ? Enum.GetUnderlyingType(t) : t;
                try
                {
                    object number = target == typeof(float) || target == typeof(double)
                        ? Convert.ChangeType(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture), target, CultureInfo.InvariantCulture)
                        : Convert.ChangeType(Math.Truncate(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture)), target, CultureInfo.InvariantCulture);
                    result = t.IsEnum ? Enum.ToObject(t, number) : number;
                    return true;
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException) { return false; }
            }
            if (t.IsArray || IsList(t))
            {
                Type elementType = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array && depth < MaxDepth)
                {
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        object value;
                        items.Add(TryRead(item, elementType, depth + 1, out value) ? value : (elementType.IsValueType ? Activator.CreateInstance(elementType) : null));
                    }
                }
                else if (e.ValueKind != JsonValueKind.Array && e.ValueKind != JsonValueKind.Null) return false;
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(elementType, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    result = array;
                }
                else
                {
                    IList list = (IList)Activator.CreateInstance(t);
                    foreach (object item in items) list.Add(item);
                    result = list;
                }
                return true;
            }
            if (e.ValueKind != JsonValueKind.Object && e.ValueKind != JsonValueKind.Null) return false;
            result = ReadObject(e, t, depth);
            return true;
        }
    }
}
