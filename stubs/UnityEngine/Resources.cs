// Stand-in for UnityEngine's Resources (the engine is absent here): loads assets from Assets/Resources data files beside the build output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Resources.Load reads `Assets/Resources/&lt;path&gt;.&lt;ext&gt;` under AppContext.BaseDirectory
    /// (path lookups ignore case). Which file answers a path is decided by the first extension after the
    /// asset's own name (`Foo.prefab.json`, `Foo.asset.json`, `Foo.txt`, `Foo.png`, `Foo.png.txt`, ...):
    /// - `prefab` (`Foo.prefab.json`): a prefab GameObject built by PrefabLoader (format documented there);
    /// - `asset` (`Foo.asset.json`): an Object that is not a GameObject/Component (a ScriptableObject etc.), see PrefabLoader;
    /// - `txt json bytes xml csv yaml html htm`: a TextAsset (text and bytes of the file);
    /// - art/media (`png jpg jpeg tga psd gif bmp tif tiff exr hdr mat wav mp3 ogg aif aiff anim controller ttf otf
    ///   fontsettings shader physicmaterial fbx obj asset`): a blank placeholder of the asked type named after the
    ///   file. Art has no content here, so such a file may be empty (anything after the known extension, e.g.
    ///   `Foo.png.txt`, is ignored).
    /// A missing resource yields null, as in Unity. Loaded assets are cached by path until ClearCache.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string rootDirectory;

        static readonly string[] TextExtensions = { "txt", "json", "bytes", "xml", "csv", "yaml", "html", "htm" };
        static readonly Dictionary<string, string> ArtDefaultType = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "png", "Texture2D" }, { "jpg", "Texture2D" }, { "jpeg", "Texture2D" }, { "tga", "Texture2D" }, { "psd", "Texture2D" },
            { "gif", "Texture2D" }, { "bmp", "Texture2D" }, { "tif", "Texture2D" }, { "tiff", "Texture2D" }, { "exr", "Texture2D" },
            { "hdr", "Texture2D" }, { "mat", "Material" }, { "wav", "AudioClip" }, { "mp3", "AudioClip" }, { "ogg", "AudioClip" },
            { "aif", "AudioClip" }, { "aiff", "AudioClip" }, { "anim", "AnimationClip" }, { "controller", "RuntimeAnimatorController" },
            { "ttf", "Font" }, { "otf", "Font" }, { "fontsettings", "Font" }, { "shader", "Shader" },
            { "physicmaterial", "PhysicMaterial" }, { "fbx", "Mesh" }, { "obj", "Mesh" }, { "asset", null },
        };

        /// <summary>Stand-in only: the folder that holds the resources (default `&lt;AppContext.BaseDirectory&gt;/Assets/Resources`).</summary>
        public static string RootDirectory
        {
            get { return rootDirectory ?? Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); }
            set { rootDirectory = value; ClearCache(); }
        }

        /// <summary>Stand-in only: forgets every loaded asset, so the next Load reads the files again.</summary>
        public static void ClearCache() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            List<Candidate> files = FindFiles(path);
            if (files.Count == 0) return null;

            bool wantsGameObject = type.IsAssignableFrom(typeof(GameObject));
            bool wantsComponent = typeof(Component).IsAssignableFrom(type);
            foreach (Candidate c in files.Where(f => f.Kind == Kind.Prefab))
            {
                if (!wantsGameObject && !wantsComponent) break;
                GameObject go = (GameObject)Cached(path, "prefab", () => PrefabLoader.LoadPrefab(c.File, path));
                if (go == null) continue;
                if (wantsGameObject) return go;
                Component comp = go.GetComponent(type);
                if (comp != null) return comp;
            }
            if (wantsComponent) return null;

            foreach (Candidate c in files.Where(f => f.Kind == Kind.Asset))
            {
                Type concrete = PrefabLoader.AssetType(c.File, type);
                if (concrete == null || !type.IsAssignableFrom(concrete)) continue;
                return Cached(path, "asset:" + concrete.FullName, () => PrefabLoader.LoadAsset(c.File, concrete, path));
            }

            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (Candidate c in files.Where(f => f.Kind == Kind.Text))
                    return Cached(path, "text", () => new TextAsset(File.ReadAllBytes(c.File)) { name = LastSegment(path) });
            }

            foreach (Candidate c in files.Where(f => f.Kind == Kind.Art))
            {
                // The file's own kind (a .png is a Texture2D) when it fits the asked type, else the asked type itself.
                string defaultName;
                ArtDefaultType.TryGetValue(c.Extension, out defaultName);
                Type def = defaultName == null ? null : PrefabLoader.FindType("UnityEngine." + defaultName);
                Type concrete = def != null && type.IsAssignableFrom(def) ? def : type;
                if (concrete.IsAbstract || concrete == typeof(Object)) continue;
                if (concrete == typeof(GameObject) || concrete == typeof(TextAsset)) continue;
                return Cached(path, "art:" + concrete.FullName, () => Placeholder(concrete, LastSegment(path)));
            }
            return null;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return Collect(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Collect(type).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is held outside the managed heap here; only assets destroyed meanwhile are forgotten.
            foreach (string key in cache.Where(kv => kv.Value == null).Select(kv => kv.Key).ToList()) cache.Remove(key);
            return new AsyncOperation();
        }

        // ---- internals ----

        enum Kind { Prefab, Asset, Text, Art }

        sealed class Candidate
        {
            public string File;
            public string Extension;   // first extension after the asset name, lower case
            public Kind Kind;
        }

        static Object Cached(string path, string kind, Func<Object> load)
        {
            string key = path + "|" + kind;
            Object found;
            if (cache.TryGetValue(key, out found) && found != null) return found;
            Object obj = load();
            if (obj != null) cache[key] = obj;
            return obj;
        }

        /// <summary>Stand-in only: lets PrefabLoader put a prefab into the cache before its fields are set, so references between prefabs may loop.</summary>
        internal static void AddToCache(string path, string kind, Object obj) { cache[path + "|" + kind] = obj; }

        /// <summary>The `.prefab.json` file for a resource path, or null.</summary>
        internal static string PrefabFile(string path)
        {
            Candidate c = FindFiles(path).FirstOrDefault(f => f.Kind == Kind.Prefab);
            return c == null ? null : c.File;
        }

        static string LastSegment(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        static List<Candidate> FindFiles(string path)
        {
            var result = new List<Candidate>();
            string dir = RootDirectory;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = ResolveDirectory(dir, parts[i]);
                if (dir == null) return result;
            }
            if (!Directory.Exists(dir)) return result;
            string prefix = parts[parts.Length - 1] + ".";
            foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
            {
                string fileName = Path.GetFileName(file);
                if (!fileName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
                string rest = fileName.Substring(prefix.Length);
                int dot = rest.IndexOf('.');
                string first = (dot < 0 ? rest : rest.Substring(0, dot)).ToLowerInvariant();
                string second = dot < 0 ? "" : rest.Substring(dot + 1).ToLowerInvariant();
                Kind kind;
                if (first == "prefab" && second == "json") kind = Kind.Prefab;
                else if (first == "asset" && second == "json") kind = Kind.Asset;
                else if (TextExtensions.Contains(first)) kind = Kind.Text;
                else if (ArtDefaultType.ContainsKey(first)) kind = Kind.Art;
                else continue;
                result.Add(new Candidate { File = file, Extension = first, Kind = kind });
            }
            return result;
        }

        static string ResolveDirectory(string dir, string name)
        {
            string exact = Path.Combine(dir, name);
            if (Directory.Exists(exact)) return exact;
            if (!Directory.Exists(dir)) return null;
            return Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A blank instance of an asset type; parameterless constructor first, else the shortest one with default arguments.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            Object obj = null;
            var ctors = type.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .OrderBy(c => c.GetParameters().Length);
            foreach (var ctor in ctors)
            {
                try
                {
                    object[] args = ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? DefaultArg(p.ParameterType) : null).ToArray();
                    obj = (Object)ctor.Invoke(args);
                    break;
                }
                catch (Exception) { }
            }
            if (obj == null) throw new InvalidOperationException("Resources stand-in: cannot make a placeholder " + type.FullName + " for '" + name + "'.");
            obj.name = name;
            return obj;
        }

        static object DefaultArg(Type t)
        {
            // Sizes (textures) of 1 rather than 0 keep width/height readers sane.
            if (t == typeof(int)) return 1;
            return Activator.CreateInstance(t);
        }

        static List<Object> Collect(Type type)
        {
            var seen = new HashSet<Object>(ReferenceComparer.Instance);
            var result = new List<Object>();
            void AddTree(GameObject go)
            {
                if (go == null || !seen.Add(go)) return;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.GetComponents<Component>())
                    if (c != null && type.IsInstanceOfType(c) && seen.Add(c)) result.Add(c);
                Transform t = go.transform;
                for (int i = 0; i < t.childCount; i++) AddTree(t.GetChild(i).gameObject);
            }
            foreach (GameObject go in Engine.SceneObjects.ToList()) AddTree(go);
            foreach (Object asset in cache.Values.ToList())
            {
                if (asset == null) continue;
                if (asset is GameObject prefab) AddTree(prefab);
                else if (type.IsInstanceOfType(asset) && seen.Add(asset)) result.Add(asset);
            }
            return result;
        }

        internal sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }

    /// <summary>A text or binary file under Resources (`.txt`, `.json`, `.bytes`, ...).</summary>
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
        public string text
        {
            get
            {
                // A UTF-8 byte order mark is not part of the text.
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }
}
