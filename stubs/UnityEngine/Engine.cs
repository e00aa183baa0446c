// Stand-in for the engine's player loop (the engine is absent here; this class exists only in the stand-in): frames, messages, destruction, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that the host (or a test) drives. One <see cref="RunFrame"/>:
    /// 1. time advances by <see cref="FrameDeltaTime"/> (scaled by Time.timeScale for Time.time/deltaTime);
    /// 2. Start for enabled scripts not started yet (also those created by other Starts); OnMouseDown under a new press;
    /// 3. Update; 4. Invoke/InvokeRepeating timers that are due; 5. coroutines (yield null, WaitForSeconds, custom waits);
    /// 6. the events of the playing animation clips (see Animation); 7. LateUpdate; 8. WaitForEndOfFrame coroutines;
    /// 9. pending Destroy() calls that are due; 10. a scene load asked for during the frame;
    /// 11. Input rolls the current button state into the previous one.
    /// Awake/OnEnable are sent when a script is added to an active object or its object becomes active;
    /// OnDisable when it is disabled or its object deactivated; OnDisable then OnDestroy when destroyed.
    /// Exceptions thrown by scripts are logged (Debug.LogException) and kept in <see cref="Exceptions"/>, as Unity logs and goes on.
    /// </summary>
    public static class Engine
    {
        internal enum Phase { Idle, Start, Update, Invoke, Coroutines, Animation, LateUpdate, EndOfFrame, Destroy }

        /// <summary>Seconds of one frame (default 1/30 s); fixed, so runs are repeatable.</summary>
        public static float FrameDeltaTime { get; set; } = 1f / 30f;

        /// <summary>Exceptions thrown by script messages, coroutines and invokes since the last Reset (each was also logged).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Set by Application.Quit(); the host may stop running frames.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static Phase phase = Phase.Idle;
        /// <summary>While true, new GameObjects are prefab assets (see GameObject.isAsset).</summary>
        internal static bool LoadingAsset;
        internal static GameObject constructingFor;

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Animation> animations = new List<Animation>();
        static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static string pendingScene;
        static string activeScene = "";
        static double sceneLoadTime;

        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        struct PendingDestroy
        {
            public Object obj;
            public double due;  // scaled time; < 0 = end of the current frame
        }

        /// <summary>All live scene GameObjects (not assets), in creation order.</summary>
        internal static IEnumerable<GameObject> SceneObjects { get { return sceneObjects.Where(g => !g.isDestroyed).ToList(); } }

        /// <summary>Stand-in only: the live scene root GameObjects, in creation order.</summary>
        public static GameObject[] SceneRoots { get { return sceneObjects.Where(g => !g.isDestroyed && g.m_Transform.m_Parent == null).ToArray(); } }

        // ================= frame loop =================

        /// <summary>Runs one frame (see the class summary for the order).</summary>
        public static void RunFrame()
        {
            if (phase != Phase.Idle) throw new InvalidOperationException("Engine.RunFrame called from inside a frame");
            try
            {
                Time.Advance(FrameDeltaTime);

                phase = Phase.Start;
                RunStarts();

                phase = Phase.Update;
                SendMouseDown();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (Ticking(mb)) Send(mb, "Update");

                phase = Phase.Invoke;
                RunInvokes();

                phase = Phase.Coroutines;
                coroutines.RemoveAll(c => c.done);
                foreach (Coroutine c in coroutines.ToArray()) c.Tick(false);

                phase = Phase.Animation;
                foreach (Animation a in animations.ToArray())
                    if (a.isDestroyed || !a.SendEvents()) animations.Remove(a);

                phase = Phase.LateUpdate;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (Ticking(mb)) Send(mb, "LateUpdate");

                phase = Phase.EndOfFrame;
                coroutines.RemoveAll(c => c.done);
                foreach (Coroutine c in coroutines.ToArray()) c.Tick(true);

                phase = Phase.Destroy;
                RunDestroys();
                if (pendingScene != null)
                {
                    string scene = pendingScene;
                    pendingScene = null;
                    DoLoadScene(scene);
                    RunDestroys();
                }
            }
            finally
            {
                phase = Phase.Idle;
                Input.EndFrame();
            }
        }

        /// <summary>Stand-in only: runs `count` frames.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        /// <summary>Stand-in only: runs frames until at least `seconds` of scaled game time have passed.</summary>
        public static void RunSeconds(float seconds)
        {
            double end = Time.timeD + seconds - 1e-6;
            int guard = 0;
            do RunFrame(); while (Time.timeD < end && ++guard < 10000000);
        }

        /// <summary>
        /// A new press (the left mouse button, or a first touch, which the engine takes as the mouse
        /// on a device) sends OnMouseDown to the nearest enabled collider that a camera sees under it.
        /// </summary>
        static void SendMouseDown()
        {
            Vector2 press;
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) press = Input.GetTouch(0).position;
            else if (Input.GetMouseButtonDown(0)) press = Input.mousePosition;
            else return;
            Collider hit = null;
            float nearest = float.PositiveInfinity, distance;
            foreach (Camera camera in Object.FindObjectsOfType<Camera>())
            {
                if (!camera.enabled) continue;
                Vector3 viewport = new Vector3(press.x / Screen.width, press.y / Screen.height, 0f);
                Vector3 origin = camera.ViewportToWorldPoint(viewport);
                Ray ray = new Ray { origin = origin, direction = camera.ViewportToWorldPoint(viewport + Vector3.forward) - origin };
                foreach (Collider collider in Object.FindObjectsOfType<Collider>())
                    if (collider.enabled && (camera.cullingMask & (1 << collider.gameObject.layer)) != 0 && collider.bounds.IntersectRay(ray, out distance) && distance < nearest)
                    {
                        hit = collider;
                        nearest = distance;
                    }
            }
            if (hit != null) SendMessageTo(hit.gameObject, "OnMouseDown", null);
        }

        static bool Ticking(MonoBehaviour mb) { return !mb.isDestroyed && mb.m_Started && mb.m_OnEnableSent; }

        static void RunStarts()
        {
            bool any;
            do
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.isDestroyed || mb.m_Started || !mb.m_OnEnableSent) continue;
                    mb.m_Started = true;
                    any = true;
                    object result = Send(mb, "Start");
                    if (result is IEnumerator routine && !mb.isDestroyed && mb.m_GameObject.activeInHierarchy) mb.StartCoroutine(routine);
                }
            } while (any);
            behaviours.RemoveAll(b => b.isDestroyed);
        }

        /// <summary>Destroys everything (sending OnDisable/OnDestroy) and resets Time, Input, Random and the frame state. Tests call it between tests.</summary>
        public static void Reset()
        {
            phase = Phase.Idle;
            foreach (GameObject go in SceneRoots) DestroyNow(go);
            foreach (GameObject go in sceneObjects.ToArray()) if (!go.isDestroyed) DestroyNow(go);
            sceneObjects.Clear();
            behaviours.Clear();
            foreach (Coroutine c in coroutines.ToArray()) c.done = true;
            coroutines.Clear();
            invokes.Clear();
            animations.Clear();
            pendingDestroys.Clear();
            pendingScene = null;
            activeScene = "";
            sceneLoadTime = 0;
            LoadingAsset = false;
            constructingFor = null;
            QuitRequested = false;
            FrameDeltaTime = 1f / 30f;
            Time.ResetClock();
            Input.ResetState();
            Random.InitState(0);
            Screen.ResetSize();
            Exceptions.Clear();
            Resources.ClearCache();
        }

        // ================= scenes =================

        /// <summary>Registers a scene by name: `build` creates its objects (scenes are code here). Build indices follow registration order.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        internal static bool SceneExists(string name) { return name != null && scenes.ContainsKey(name); }
        internal static string SceneNameAt(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }

        /// <summary>Between frames the scene loads at once; during a frame, at its end (Unity loads it by the next frame).</summary>
        internal static void LoadScene(string name)
        {
            if (!SceneExists(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (Engine.RegisterScene).");
                return;
            }
            if (phase == Phase.Idle) DoLoadScene(name);
            else pendingScene = name;
        }

        static void DoLoadScene(string name)
        {
            foreach (GameObject root in SceneRoots)
                if (!root.dontDestroyOnLoad) DestroyNow(root);
            activeScene = name;
            sceneLoadTime = Time.timeD;
            scenes[name]();
        }

        // ================= application events =================

        /// <summary>Stand-in only: the app goes to the background (true) or comes back (false), as the device reports it; every script on an active object gets OnApplicationPause.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.isDestroyed && mb.m_GameObject.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
        }

        // ================= objects and components =================

        internal static void AddSceneObject(GameObject go) { sceneObjects.Add(go); }

        internal static object Construct(Type type, GameObject go)
        {
            GameObject previous = constructingFor;
            constructingFor = go;
            try
            {
                object obj = Activator.CreateInstance(type, true);
                if (obj is Component c) c.m_GameObject = go;
                return obj;
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally { constructingFor = previous; }
        }

        /// <summary>Awake (once) then OnEnable (when enabled) for a script on an active scene object.</summary>
        internal static void ActivateComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.isDestroyed) return;
            GameObject go = mb.m_GameObject;
            if (go == null || go.isAsset) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                behaviours.Add(mb);
                Send(mb, "Awake");
            }
            if (mb.isDestroyed || !go.activeInHierarchy) return;
            if (mb.m_Enabled && !mb.m_OnEnableSent)
            {
                mb.m_OnEnableSent = true;
                Send(mb, "OnEnable");
            }
        }

        static void DisableComponent(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableSent) return;
            mb.m_OnEnableSent = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.isDestroyed) return;
            GameObject go = mb.m_GameObject;
            if (go == null || go.isAsset || !go.activeInHierarchy) return;
            if (mb.m_Enabled) ActivateComponent(mb);
            else DisableComponent(mb);
        }

        /// <summary>A GameObject's activeInHierarchy flipped (SetActive or re-parenting): messages for it and its descendants.</summary>
        internal static void HierarchyActiveChanged(GameObject go, bool active)
        {
            if (go.isAsset || go.isDestroyed) return;
            if (active) ActivateTree(go);
            else DeactivateTree(go);
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy || go.isDestroyed) return;
                if (!c.isDestroyed) ActivateComponent(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && child.m_Parent == go.m_Transform) ActivateTree(child.m_GameObject);
        }

        static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.isDestroyed) continue;
                mb.StopAllCoroutines();
                DisableComponent(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) DeactivateTree(child.m_GameObject);
        }

        // ================= destruction =================

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new PendingDestroy { obj = obj, due = t > 0f ? Time.timeD + t : -1 });
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var due = new List<Object>();
                for (int i = 0; i < pendingDestroys.Count; i++)
                {
                    PendingDestroy p = pendingDestroys[i];
                    if (p.due < 0 || Time.timeD + 1e-6 >= p.due)
                    {
                        due.Add(p.obj);
                        pendingDestroys.RemoveAt(i--);
                    }
                }
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o);
            }
            sceneObjects.RemoveAll(g => g.isDestroyed);
            behaviours.RemoveAll(b => b.isDestroyed);
        }

        /// <summary>Destroys at once: a GameObject with its descendants (OnDisable for all, then OnDestroy for all), or one component.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                void Collect(GameObject g)
                {
                    tree.Add(g);
                    foreach (Transform child in g.m_Transform.m_Children) Collect(child.m_GameObject);
                }
                Collect(go);
                if (!go.isAsset && go.activeInHierarchy) DeactivateTree(go);
                foreach (GameObject g in tree)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb) EndScript(mb);
                if (go.isDestroyed) return;
                Transform parent = go.m_Transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.m_Transform);
                foreach (GameObject g in tree)
                {
                    g.isDestroyed = true;
                    foreach (Component c in g.components) c.isDestroyed = true;
                }
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) return;
                if (comp is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    DisableComponent(mb);
                    EndScript(mb);
                }
                if (comp.isDestroyed) return;
                comp.m_GameObject?.components.Remove(comp);
                comp.isDestroyed = true;
            }
            else
            {
                if (obj is ScriptableObject so) { CallIfExists(so, "OnDisable"); CallIfExists(so, "OnDestroy"); }
                obj.isDestroyed = true;
            }
        }

        static void EndScript(MonoBehaviour mb)
        {
            if (mb.isDestroyed) return;
            mb.StopAllCoroutines();
            CancelInvoke(mb, null);
            if (mb.m_Awoken && !mb.m_GameObject.isAsset)
            {
                mb.m_Awoken = false; // OnDestroy only once
                Send(mb, "OnDestroy");
            }
        }

        // ================= Invoke =================

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            if (target == null || method == null) return;
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.timeD + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.target, target) && (method == null || e.method == method)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.target.isDestroyed) { e.cancelled = true; continue; }
                if (Time.timeD + 1e-6 < e.due) continue;
                if (e.repeat > 0f) e.due += e.repeat;
                else e.cancelled = true;
                CallMethod(e.target, e.method, null, false, out bool found);
                if (!found)
                {
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                    e.cancelled = true;
                }
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        // ================= animation events =================

        /// <summary>An Animation that plays: its clips' events are sent each frame while it does.</summary>
        internal static void AddAnimation(Animation a)
        {
            if (!a.isDestroyed && a.m_GameObject != null && !a.m_GameObject.isAsset && !animations.Contains(a)) animations.Add(a);
        }

        /// <summary>Calls the event's function on every script of the object that has it, with the parameter it takes.</summary>
        internal static void SendAnimationEvent(GameObject go, AnimationEvent e, string clipName)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.isDestroyed) continue;
                MethodInfo[] methods = FindMethods(mb.GetType(), e.functionName ?? "");
                if (methods.Length == 0) continue;
                received = true;
                ParameterInfo[] ps = methods[0].GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { EventArgument(ps[0].ParameterType, e) };
                try { methods[0].Invoke(mb, args); }
                catch (TargetInvocationException x) when (x.InnerException != null) { Report(x.InnerException); }
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + clipName + "' on object '" + go.name + "' has no receiver!");
        }

        static object EventArgument(Type t, AnimationEvent e)
        {
            if (t == typeof(float)) return e.floatParameter;
            if (t == typeof(int)) return e.intParameter;
            if (t == typeof(bool)) return e.intParameter != 0;
            if (t == typeof(string)) return e.stringParameter;
            if (t == typeof(AnimationEvent)) return e;
            if (t.IsInstanceOfType(e.objectReferenceParameter)) return e.objectReferenceParameter;
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        // ================= messages =================

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>Methods of that name with at most one parameter, declared on the type or a base (any visibility), most derived first.</summary>
        static MethodInfo[] FindMethods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
                        && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>A lifecycle message: the parameterless (or one-argument, with `arg`) method if the script has one.</summary>
        static object Send(MonoBehaviour mb, string message, object arg = null)
        {
            return CallMethod(mb, message, arg, arg != null, out _);
        }

        static void CallIfExists(object target, string name) { CallMethod(target, name, null, false, out _); }

        /// <summary>Calls the named method (no argument, or one taking `value`); exceptions are logged and kept.</summary>
        internal static object CallMethod(object target, string name, object value, bool preferArgument, out bool found)
        {
            MethodInfo[] methods = FindMethods(target.GetType(), name);
            MethodInfo pick = null;
            foreach (MethodInfo m in methods)
            {
                int n = m.GetParameters().Length;
                if (preferArgument ? n == 1 : n == 0) { pick = m; break; }
            }
            if (pick == null) pick = methods.FirstOrDefault();
            found = pick != null;
            if (pick == null) return null;
            object[] args = null;
            if (pick.GetParameters().Length == 1)
            {
                Type pt = pick.GetParameters()[0].ParameterType;
                args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try { return pick.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Report(e.InnerException);
                return null;
            }
            catch (ArgumentException e)
            {
                Report(e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>SendMessage on one object: every script with the method (enabled or not) gets it. True when one did.</summary>
        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            if (go.isDestroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.isDestroyed) continue;
                CallMethod(mb, methodName, value, value != null, out bool found);
                received |= found;
            }
            return received;
        }
    }
}
