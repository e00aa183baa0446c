// Stand-in for Unity's serialized prefab and asset files (the engine is absent here): builds prefabs and assets from plain JSON data.
//
// ===== Prefab file: Assets/Resources/<path>.prefab.json =====
// One JSON object per GameObject node (comments and trailing commas are allowed):
// {
//   "name": "Root",                  // default: the file's asset name for the root, "GameObject" for children
//   "active": true,                  // activeSelf (default true)
//   "layer": 0, "tag": "Untagged",   // optional
//   "position": [x, y, z],           // localPosition (default 0,0,0)
//   "rotation": [ex, ey, ez],        // localRotation as euler degrees, or [x, y, z, w] quaternion (default identity)
//   "scale": [x, y, z],              // localScale (default 1,1,1)
//   "components": [
//     { "type": "UILabel",           // class name, simple or full ("Outer+Inner" for nested), from any loaded assembly
//       "id": "title",               // optional: lets references pick this exact component
//       "enabled": true,             // optional: sets an `enabled` property (Behaviour, Renderer, Collider...)
//       "fields": { "text": "hi", "color": [1, 1, 1, 1] } }
//   ],                               // "type": "Transform" sets fields of the node's own Transform
//   "children": [ { ...node... } ]
// }
// A node may instead include another prefab: { "prefab": "Other/Path", "name": ..., "position": ..., ... }: the other
// file's tree is built in place (its own references stay relative to its own root), then the keys given here override
// name/active/layer/tag/position/rotation/scale, and its "components"/"children" are added to the included root.
//
// ===== Asset file: Assets/Resources/<path>.asset.json =====
// { "type": "MySettings", "name": "optional", "fields": { ... } } — an Object that is not a GameObject/Component
// (a ScriptableObject subclass etc.); "type" may be left out when the caller asks Resources.Load for a concrete type.
//
// ===== "fields" =====
// Keys name serialized fields (public, or [SerializeField] of any visibility, also declared on base classes; not
// [NonSerialized]/static/readonly); when no such field exists, a settable property of that name is used (any
// visibility). Values are converted to the member's type:
//   numbers, strings, bools; enums by name ("A", flags "A, B" or "A|B") or number;
//   Vector2/3/4 [x, y(, z(, w))]; Quaternion [ex, ey, ez] euler degrees or [x, y, z, w]; Color [r, g, b(, a)] (0..1) or
//   "#RRGGBB(AA)"; Color32 [r, g, b(, a)] (0..255); Rect [x, y, width, height]; any other struct from an array
//   (matched to a constructor with as many parameters) or an object (fields/properties by name);
//   arrays and List<T> from arrays; [Serializable] plain classes from objects (same rules, recursively);
//   references to Objects:
//     {"ref": "Child/Grandchild"}                       a GameObject inside the prefab by path from its root ("" = root),
//     {"ref": "Child", "component": "UILabel"}          a component on it (by type name); without "component" the
//                                                      field's type decides (GameObject, Transform, or GetComponent),
//     {"id": "title"}                                   the component whose "id" is "title",
//     {"resource": "Path/To/Thing"}                     another resource, Resources.Load(path, field type)
//                                                      (optionally with "component" for a component of a prefab),
//     null                                              no object.
// Mistakes (unknown type, member, path or missing resource) throw an InvalidDataException naming the file.
//
// Prefab objects are assets: built while Engine.LoadingAsset is true, so they are outside the scene and get no
// messages; Object.Instantiate of them makes the live copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly JsonDocumentOptions ParseOptions = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

        sealed class Scope
        {
            public string File;
            public GameObject Root;
            public readonly Dictionary<string, Component> Ids = new Dictionary<string, Component>();
        }

        sealed class Pending
        {
            public object Target;
            public JsonElement Fields;
            public Scope Scope;
        }

        sealed class Build
        {
            public readonly List<Pending> Fields = new List<Pending>();
            public readonly List<JsonDocument> Documents = new List<JsonDocument>();
            public readonly Stack<string> Files = new Stack<string>();
            public readonly HashSet<Component> Listed = new HashSet<Component>(Resources.ReferenceComparer.Instance);
        }

        // ---- prefabs ----

        public static GameObject LoadPrefab(string file, string resourcePath)
        {
            var build = new Build();
            bool wasLoading = Engine.LoadingAsset;
            Engine.LoadingAsset = true;
            GameObject root = null;
            try
            {
                JsonElement node = Parse(file, build);
                var scope = new Scope { File = file };
                build.Files.Push(Path.GetFullPath(file));
                root = BuildNode(node, null, scope, build, DefaultName(resourcePath));
                // Cached before the fields are set, so prefabs that refer to each other resolve to this object.
                Resources.AddToCache(resourcePath, "prefab", root);
                foreach (Pending p in build.Fields) SetMembers(p.Target, p.Fields, p.Scope, p.Target.GetType().Name);
                return root;
            }
            catch
            {
                Resources.AddToCache(resourcePath, "prefab", null);
                throw;
            }
            finally
            {
                Engine.LoadingAsset = wasLoading;
                foreach (JsonDocument d in build.Documents) d.Dispose();
            }
        }

        static GameObject BuildNode(JsonElement node, Transform parent, Scope scope, Build build, string defaultName)
        {
            if (node.ValueKind != JsonValueKind.Object) throw Error(scope, "a GameObject node must be a JSON object");
            GameObject go;
            if (node.TryGetProperty("prefab", out JsonElement included))
            {
                string path = included.GetString().Replace('\\', '/').Trim('/');
                string file = Resources.PrefabFile(path);
                if (file == null) throw Error(scope, "included prefab '" + path + "' not found");
                string full = Path.GetFullPath(file);
                if (build.Files.Contains(full)) throw Error(scope, "prefab '" + path + "' includes itself");
                build.Files.Push(full);
                var inner = new Scope { File = file };
                go = BuildNode(Parse(file, build), parent, inner, build, DefaultName(path));
                build.Files.Pop();
                if (scope.Root == null) scope.Root = go;
            }
            else
            {
                go = new GameObject(defaultName);
                if (scope.Root == null) scope.Root = go;
                if (parent != null) go.transform.SetParent(parent, false);
            }

            foreach (JsonProperty p in node.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "name": go.name = p.Value.GetString(); break;
                    case "layer": go.layer = p.Value.GetInt32(); break;
                    case "tag": go.tag = p.Value.GetString(); break;
                    case "position": go.transform.localPosition = (Vector3)Convert(p.Value, typeof(Vector3), scope, "position"); break;
                    case "rotation": go.transform.localRotation = (Quaternion)Convert(p.Value, typeof(Quaternion), scope, "rotation"); break;
                    case "scale": go.transform.localScale = (Vector3)Convert(p.Value, typeof(Vector3), scope, "scale"); break;
                    case "components":
                        foreach (JsonElement c in p.Value.EnumerateArray()) AddComponent(go, c, scope, build);
                        break;
                    case "children":
                        foreach (JsonElement c in p.Value.EnumerateArray()) BuildNode(c, go.transform, scope, build, "GameObject");
                        break;
                    case "active": case "prefab": break;
                    default: throw Error(scope, "unknown GameObject key '" + p.Name + "'");
                }
            }
            if (node.TryGetProperty("active", out JsonElement active) && active.GetBoolean() != go.activeSelf) go.SetActive(active.GetBoolean());
            return go;
        }

        static void AddComponent(GameObject go, JsonElement c, Scope scope, Build build)
        {
            if (!c.TryGetProperty("type", out JsonElement typeName)) throw Error(scope, "a component on '" + go.name + "' has no \"type\"");
            Type type = FindType(typeName.GetString());
            if (type == null || !typeof(Component).IsAssignableFrom(type))
                throw Error(scope, "component type '" + typeName.GetString() + "' not found");
            // A component that AddComponent already added for a [RequireComponent] is reused rather than doubled.
            Component comp = typeof(Transform).IsAssignableFrom(type) ? go.transform
                : go.GetComponents<Component>().FirstOrDefault(x => x.GetType() == type && !build.Listed.Contains(x)) ?? go.AddComponent(type);
            if (comp == null) throw Error(scope, "could not add " + type.Name + " to '" + go.name + "'");
            build.Listed.Add(comp);
            foreach (JsonProperty p in c.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "type": break;
                    case "id":
                        if (scope.Ids.ContainsKey(p.Value.GetString())) throw Error(scope, "component id '" + p.Value.GetString() + "' used twice");
                        scope.Ids[p.Value.GetString()] = comp;
                        break;
                    case "enabled":
                        PropertyInfo enabled = comp.GetType().GetProperty("enabled", BindingFlags.Instance | BindingFlags.Public);
                        if (enabled == null || !enabled.CanWrite) throw Error(scope, type.Name + " has no enabled property");
                        enabled.SetValue(comp, p.Value.GetBoolean());
                        break;
                    case "fields":
                        build.Fields.Add(new Pending { Target = comp, Fields = p.Value, Scope = scope });
                        break;
                    default: throw Error(scope, "unknown component key '" + p.Name + "'");
                }
            }
        }

        // ---- assets (.asset.json) ----

        /// <summary>The type an asset file holds: its "type", else the asked type when that is concrete.</summary>
        public static Type AssetType(string file, Type asked)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), ParseOptions))
            {
                if (doc.RootElement.TryGetProperty("type", out JsonElement t))
                {
                    Type found = FindType(t.GetString());
                    if (found == null) throw new InvalidDataException(file + ": asset type '" + t.GetString() + "' not found");
                    return found;
                }
            }
            bool concrete = !asked.IsAbstract && asked != typeof(Object) && asked != typeof(GameObject)
                            && !typeof(Component).IsAssignableFrom(asked) && asked != typeof(TextAsset);
            return concrete ? asked : null;
        }

        public static Object LoadAsset(string file, Type type, string resourcePath)
        {
            var build = new Build();
            try
            {
                JsonElement root = Parse(file, build);
                Object asset = Resources.Placeholder(type, DefaultName(resourcePath));
                var scope = new Scope { File = file };
                if (root.TryGetProperty("name", out JsonElement name)) asset.name = name.GetString();
                if (root.TryGetProperty("fields", out JsonElement fields)) SetMembers(asset, fields, scope, type.Name);
                foreach (JsonProperty p in root.EnumerateObject())
                    if (p.Name != "type" && p.Name != "name" && p.Name != "fields") throw Error(scope, "unknown asset key '" + p.Name + "'");
                if (asset is ScriptableObject)
                {
                    // A loaded ScriptableObject gets Awake and OnEnable once its fields are read, as in Unity.
                    Engine.CallMethod(asset, "Awake", null, false, out _);
                    Engine.CallMethod(asset, "OnEnable", null, false, out _);
                }
                return asset;
            }
            finally
            {
                foreach (JsonDocument d in build.Documents) d.Dispose();
            }
        }

        // ---- members and values ----

        static void SetMembers(object target, JsonElement fields, Scope scope, string where)
        {
            if (fields.ValueKind != JsonValueKind.Object) throw Error(scope, where + ": \"fields\" must be a JSON object");
            Type type = target.GetType();
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                string at = where + "." + p.Name;
                FieldInfo field = FindField(type, p.Name);
                if (field != null)
                {
                    field.SetValue(target, Convert(p.Value, field.FieldType, scope, at));
                    continue;
                }
                PropertyInfo prop = FindProperty(type, p.Name);
                if (prop != null)
                {
                    prop.SetValue(target, Convert(p.Value, prop.PropertyType, scope, at));
                    continue;
                }
                FieldInfo hidden = FindAnyField(type, p.Name);
                throw Error(scope, at + (hidden != null ? " is not a serialized field (make it public or [SerializeField])" : ": no such field or settable property on " + type.Name));
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null && !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    return f;
            }
            return null;
        }

        static FieldInfo FindAnyField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null) return f;
            }
            return null;
        }

        static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Members);
                if (p != null && p.SetMethod != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        static object Convert(JsonElement v, Type t, Scope scope, string at)
        {
            Type nullable = Nullable.GetUnderlyingType(t);
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType && nullable == null ? Activator.CreateInstance(t) : null;
            if (nullable != null) t = nullable;
            try
            {
                if (typeof(Object).IsAssignableFrom(t)) return ResolveObject(v, t, scope, at);
                if (t == typeof(object)) return Plain(v);
                if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
                if (t == typeof(bool)) return v.ValueKind == JsonValueKind.Number ? v.GetDouble() != 0 : v.GetBoolean();
                if (t.IsEnum)
                {
                    if (v.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, v.GetInt64());
                    return Enum.Parse(t, v.GetString().Replace('|', ','), true);
                }
                if (t == typeof(char)) return v.GetString()[0];
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    if (v.ValueKind == JsonValueKind.String) return System.Convert.ChangeType(double.Parse(v.GetString(), CultureInfo.InvariantCulture), t, CultureInfo.InvariantCulture);
                    if (t == typeof(long)) return v.GetInt64();
                    if (t == typeof(ulong)) return v.GetUInt64();
                    if (t == typeof(decimal)) return v.GetDecimal();
                    return System.Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
                }
                if (t == typeof(Quaternion) && v.ValueKind == JsonValueKind.Array)
                {
                    float[] q = Floats(v);
                    if (q.Length == 3) return Quaternion.Euler(q[0], q[1], q[2]);
                    if (q.Length == 4) return new Quaternion(q[0], q[1], q[2], q[3]);
                    throw new FormatException("a rotation needs 3 euler angles or 4 quaternion parts");
                }
                if (t == typeof(Color) && v.ValueKind == JsonValueKind.String) return HexColor(v.GetString());
                if (t == typeof(Color) && v.ValueKind == JsonValueKind.Array)
                {
                    float[] c = Floats(v);
                    if (c.Length == 3) return new Color(c[0], c[1], c[2], 1f);
                    if (c.Length == 4) return new Color(c[0], c[1], c[2], c[3]);
                    throw new FormatException("a Color needs 3 or 4 numbers");
                }
                if (t == typeof(Color32) && v.ValueKind == JsonValueKind.Array)
                {
                    float[] c = Floats(v);
                    if (c.Length < 3 || c.Length > 4) throw new FormatException("a Color32 needs 3 or 4 numbers");
                    return new Color32((byte)c[0], (byte)c[1], (byte)c[2], c.Length == 4 ? (byte)c[3] : (byte)255);
                }
                if (t.IsArray)
                {
                    Type e = t.GetElementType();
                    var items = v.EnumerateArray().Select((x, i) => Convert(x, e, scope, at + "[" + i + "]")).ToList();
                    Array a = Array.CreateInstance(e, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type e = t.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(t);
                    int i = 0;
                    foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, e, scope, at + "[" + i++ + "]"));
                    return list;
                }
                if (t.IsValueType && v.ValueKind == JsonValueKind.Array)
                {
                    // Vector2/3/4, Rect and other small structs: the constructor taking as many numbers.
                    float[] n = Floats(v);
                    ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == n.Length
                        && c.GetParameters().All(p => p.ParameterType == typeof(float)));
                    if (ctor == null) throw new FormatException(t.Name + " has no constructor taking " + n.Length + " numbers");
                    return ctor.Invoke(n.Cast<object>().ToArray());
                }
                if (v.ValueKind == JsonValueKind.Object && (t.IsValueType || (t.IsClass && !t.IsAbstract)))
                {
                    object obj = Activator.CreateInstance(t, true);
                    SetMembers(obj, v, scope, at);
                    return obj;
                }
            }
            catch (InvalidDataException) { throw; }
            catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is ArgumentException
                                      || e is OverflowException || e is KeyNotFoundException || e is IndexOutOfRangeException)
            {
                throw Error(scope, at + ": cannot read " + v.GetRawText() + " as " + t.Name + " (" + e.Message + ")");
            }
            throw Error(scope, at + ": cannot read " + v.GetRawText() + " as " + t.Name);
        }

        static object ResolveObject(JsonElement v, Type t, Scope scope, string at)
        {
            if (v.ValueKind != JsonValueKind.Object)
                throw Error(scope, at + ": an object reference must be {\"ref\": path}, {\"id\": id}, {\"resource\": path} or null");
            string componentName = v.TryGetProperty("component", out JsonElement cn) ? cn.GetString() : null;
            Object found;
            if (v.TryGetProperty("resource", out JsonElement res))
            {
                bool viaPrefab = componentName != null || typeof(Component).IsAssignableFrom(t);
                found = Resources.Load(res.GetString(), viaPrefab ? typeof(GameObject) : t);
                if (found == null) throw Error(scope, at + ": resource '" + res.GetString() + "' (" + t.Name + ") not found");
            }
            else if (v.TryGetProperty("id", out JsonElement id))
            {
                if (!scope.Ids.TryGetValue(id.GetString(), out Component c)) throw Error(scope, at + ": no component with id '" + id.GetString() + "'");
                found = c;
            }
            else if (v.TryGetProperty("ref", out JsonElement r))
            {
                found = FindPath(scope.Root, r.GetString());
                if (found == null) throw Error(scope, at + ": no GameObject at '" + r.GetString() + "'");
            }
            else throw Error(scope, at + ": an object reference needs \"ref\", \"id\" or \"resource\"");

            if (componentName != null)
            {
                Type ct = FindType(componentName);
                if (ct == null) throw Error(scope, at + ": component type '" + componentName + "' not found");
                GameObject owner = found is Component oc ? oc.gameObject : found as GameObject;
                found = owner == null ? null : owner.GetComponent(ct);
                if (found == null) throw Error(scope, at + ": no " + componentName + " there");
            }
            if (t.IsInstanceOfType(found)) return found;
            GameObject go = found is Component fc ? fc.gameObject : found as GameObject;
            if (go != null && t.IsAssignableFrom(typeof(GameObject))) return go;
            if (go != null && typeof(Component).IsAssignableFrom(t))
            {
                Component c = go.GetComponent(t);
                if (c != null) return c;
            }
            throw Error(scope, at + ": " + found.GetType().Name + " '" + found.name + "' is not a " + t.Name);
        }

        static GameObject FindPath(GameObject root, string path)
        {
            Transform at = root.transform;
            foreach (string part in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = null;
                for (int i = 0; i < at.childCount && next == null; i++)
                    if (at.GetChild(i).name == part) next = at.GetChild(i);
                if (next == null) return null;
                at = next;
            }
            return at.gameObject;
        }

        static object Plain(JsonElement v)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.String: return v.GetString();
                case JsonValueKind.Number: return v.TryGetInt32(out int i) ? (object)i : v.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: throw new FormatException("only strings, numbers and bools fit an object-typed field");
            }
        }

        static float[] Floats(JsonElement v)
        {
            return v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
        }

        static Color HexColor(string s)
        {
            s = s.TrimStart('#');
            if (s.Length != 6 && s.Length != 8) throw new FormatException("a hex color is #RRGGBB or #RRGGBBAA");
            Func<int, float> part = i => int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f;
            return new Color(part(0), part(2), part(4), s.Length == 8 ? part(6) : 1f);
        }

        // ---- files and types ----

        static JsonElement Parse(string file, Build build)
        {
            try
            {
                JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), ParseOptions);
                build.Documents.Add(doc);
                return doc.RootElement;
            }
            catch (JsonException e)
            {
                throw new InvalidDataException(file + ": " + e.Message, e);
            }
        }

        static string DefaultName(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        static Exception Error(Scope scope, string message)
        {
            return new InvalidDataException((scope != null ? scope.File + ": " : "") + message);
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static bool scannedFolder;

        /// <summary>A type by full name or simple name from the loaded assemblies (then from the assemblies beside the build).</summary>
        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (typeCache)
            {
                if (typeCache.TryGetValue(name, out Type cached)) return cached;
                Type found = Search(name);
                if (found == null && !scannedFolder)
                {
                    scannedFolder = true;
                    var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
                    foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    {
                        try
                        {
                            AssemblyName an = AssemblyName.GetAssemblyName(dll);
                            if (!loaded.Contains(an.Name)) Assembly.Load(an);
                        }
                        catch (Exception) { }
                    }
                    found = Search(name);
                }
                if (found != null) typeCache[name] = found;
                return found;
            }
        }

        static Type Search(string name)
        {
            Type bySimpleName = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                catch (Exception) { continue; }
                foreach (Type t in types)
                {
                    if (t.FullName == name) return t;
                    if (bySimpleName == null && t.Name == name && typeof(Object).IsAssignableFrom(t)) bySimpleName = t;
                }
            }
            if (bySimpleName != null) return bySimpleName;
            // A plain class by simple name only when nothing Object-derived matched.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                catch (Exception) { continue; }
                Type t = types.FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            return null;
        }
    }
}
