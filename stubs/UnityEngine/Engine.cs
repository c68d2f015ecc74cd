// Stand-in for Unity's engine: the player loop the host drives (scenes, prefabs, frames, messages, invokes, coroutines)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static System.IO.TextWriter Out = Console.Out;
        public static void Log(string line) { Out.WriteLine(line); }

        // exceptions thrown by game code in messages, invokes and coroutines: logged to stderr and kept here, the frame goes on
        public static readonly List<string> Errors = new List<string>();

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<GameObject> built = new List<GameObject>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static string pendingLoad;
        static int buildDepth, frame;
        static bool quitSent;

        sealed class InvokeEntry
        {
            public MonoBehaviour owner; public string method; public double due;
        }

        public static string CurrentScene { get; private set; }
        public static bool QuitRequested { get; private set; }
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path.Trim('/')] = build; }
        internal static bool HasPrefab(string path) { return prefabs.ContainsKey(path); }

        // ---- scenes and prefabs -------------------------------------------------------------

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("scene not registered: " + name);
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy) DestroyNow(go);
            CurrentScene = name;
            Log("scene: " + name);
            RunBuild(() => { build(); return null; }, null);
        }

        internal static void RequestLoad(string name) { pendingLoad = name; }

        /// <summary>
        /// Only raises the flag and logs it, so Step keeps running frames and sends
        /// OnApplicationQuit at the end of the next Step, unlike Unity's Application.Quit, which
        /// ends a built player.
        /// </summary>
        internal static void RequestQuit()
        {
            QuitRequested = true;
            Log("quit");
        }

        internal static Object Instantiate(Object original, Vector3? position)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only prefab assets that carry a prefabPath can be cloned, and the clone is rebuilt
            // by the registered builder rather than copied, unlike Unity's Instantiate, which
            // copies any Object, including scene objects and components.
            if (!(original is GameObject asset) || asset.prefabPath == null)
                throw new NotSupportedException("only prefab assets from Resources.Load can be instantiated here: " + original.name);
            Func<GameObject> build = prefabs[asset.prefabPath];
            return RunBuild(build, root =>
            {
                if (position.HasValue && root != null) root.transform.localPosition = position.Value;
            });
        }

        static GameObject RunBuild(Func<GameObject> build, Action<GameObject> beforeWake)
        {
            GameObject root;
            buildDepth++;
            try
            {
                root = build();
                beforeWake?.Invoke(root);
            }
            finally
            {
                buildDepth--;
                if (buildDepth == 0) WakeBuilt();
            }
            return root;
        }

        static void WakeBuilt()
        {
            GameObject[] list = built.ToArray();
            built.Clear();
            foreach (GameObject go in list) go.building = false;
            foreach (GameObject go in list)
                if (!go.destroyed && go.activeInHierarchy) ActivateObject(go);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (buildDepth > 0) { go.building = true; built.Add(go); }
        }

        // ---- activation ----------------------------------------------------------------------

        internal static void WakeComponent(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void ActivateObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) WakeComponent(mb);
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.building || go.destroyed || !go.activeInHierarchy) return;
            ActivateObject(go);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            if (go.building) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Disable(mb);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
        }

        static void Disable(MonoBehaviour mb)
        {
            StopAll(mb);
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnableChanged(MonoBehaviour mb, bool value)
        {
            if (value && !mb.enableCalled) { mb.enableCalled = true; Call(mb, "OnEnable"); }
            else if (!value && mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
        }

        // ---- destruction ---------------------------------------------------------------------

        internal static void DestroyLater(Object obj)
        {
            if (!Object.IsNull(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                if (go.prefabPath == null && !go.building && go.activeInHierarchy) DeactivateTree(go);
                CallDestroyTree(go);
                go.transform.Detach();
                MarkDestroyed(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                Purge();
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void CallDestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            foreach (Transform child in go.transform.children.ToArray())
                if (!child.destroyed) CallDestroyTree(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            Purge();
        }

        static void Purge()
        {
            invokes.RemoveAll(i => i.owner.destroyed);
            foreach (Coroutine co in coroutines) if (co.owner.destroyed) co.done = true;
            coroutines.RemoveAll(co => co.done);
        }

        // ---- messages ------------------------------------------------------------------------

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // the most-derived method of that name without parameters, private or not, as Unity finds its messages
        static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out MethodInfo mi)) return mi;
            mi = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) { mi = m; break; }
            messageCache[(type, name)] = mi;
            return mi;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo mi = FindMessage(mb.GetType(), name);
            if (mi == null) return;
            object result = Run(mb, mi, null);
            if (name == "Start" && result is IEnumerator routine && !mb.destroyed) StartCoroutine(mb, routine);
        }

        static object Run(MonoBehaviour mb, MethodInfo mi, object[] args)
        {
            try
            {
                return mi.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Error(mb.GetType().Name + "." + mi.Name, e);
                return null;
            }
        }

        static void Error(string where, Exception e)
        {
            string msg = "error: " + where + ": " + e.GetType().Name + ": " + e.Message;
            Errors.Add(msg + "\n" + e.StackTrace);
            Console.Error.WriteLine(msg);
            Console.Error.WriteLine(e.StackTrace);
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo target = null;
                object[] args = null;
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && target == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (hasValue && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                        { target = m; args = new[] { value }; break; }
                        if (ps.Length == 0 && target == null) target = m;
                    }
                if (target == null) continue;
                received = true;
                Run(mb, target, args);
            }
            // A message nobody receives only writes a log line and adds nothing to Errors, unlike
            // Unity's SendMessage, whose default RequireReceiver option reports an error.
            if (!received) Log("message: " + name + " (no receiver)");
        }

        // ---- invokes and coroutines ----------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.t + delay });
        }

        internal static void CancelInvokes(MonoBehaviour mb) { invokes.RemoveAll(i => i.owner == (object)mb); }

        static void StopAll(MonoBehaviour mb)
        {
            invokes.RemoveAll(i => i.owner == (object)mb);
            foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.done = true;
        }

        static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.gameObject.activeInHierarchy; }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                Error(mb.GetType().Name + ".StartCoroutine", new InvalidOperationException("Coroutine couldn't be started because the the game object is inactive"));
                return null;
            }
            var co = new Coroutine(mb, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName)
        {
            MethodInfo mi = FindMessage(mb.GetType(), methodName);
            if (mi == null || !typeof(IEnumerator).IsAssignableFrom(mi.ReturnType))
            {
                Error(mb.GetType().Name + ".StartCoroutine", new MissingMethodException("Coroutine '" + methodName + "' couldn't be started"));
                return null;
            }
            return StartCoroutine(mb, Run(mb, mi, null) as IEnumerator);
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Error(co.owner.GetType().Name + " coroutine", e); more = false; }
            if (!more) { co.done = true; return; }
            co.wait = co.routine.Current;
            co.frame = frame;
            co.due = Time.t + (co.wait is WaitForSeconds w ? w.seconds : 0f);
        }

        static bool Ready(Coroutine co)
        {
            if (frame <= co.frame) return false;
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return Time.t >= co.due - 1e-5;
                // Waiting on a download blocks the whole frame until it ends or 15 seconds pass,
                // unlike Unity, which checks the request each frame and never stalls the frame for
                // it.
                case WWW www:
                    try { www.task.Wait(TimeSpan.FromSeconds(15)); } catch (Exception) { }   // keeps runs repeatable
                    return www.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        // ---- the frame -----------------------------------------------------------------------

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.building && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        static bool Runs(MonoBehaviour mb) { return mb.started && mb.enabled && Alive(mb) && !mb.gameObject.building; }

        public static void Step(float dt)
        {
            frame++;
            Time.dt = dt * Time.scale;
            Time.realtime += dt;
            Time.t += Time.dt;

            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && mb.awoken && mb.enabled && Alive(mb))
                {
                    mb.started = true;
                    Call(mb, "Start");
                }

            foreach (MonoBehaviour mb in Behaviours()) if (Runs(mb)) Call(mb, "Update");

            var due = new List<InvokeEntry>();
            foreach (InvokeEntry i in invokes) if (Time.t >= i.due - 1e-5) due.Add(i);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (InvokeEntry i in due)
            {
                if (!invokes.Remove(i)) continue;
                if (!Alive(i.owner)) continue;
                MethodInfo mi = FindMessage(i.owner.GetType(), i.method);
                if (mi != null) Run(i.owner, mi, null);
                else Error(i.owner.GetType().Name + ".Invoke", new MissingMethodException("Trying to Invoke method: " + i.method + " couldn't be called."));
            }

            RunCoroutines(false);

            foreach (MonoBehaviour mb in Behaviours()) if (Runs(mb)) Call(mb, "LateUpdate");

            RunCoroutines(true);

            Object[] doomed = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in doomed) DestroyNow(o);

            if (pendingLoad != null)
            {
                string name = pendingLoad;
                pendingLoad = null;
                LoadScene(name);
            }

            if (QuitRequested && !quitSent)
            {
                quitSent = true;
                foreach (MonoBehaviour mb in Behaviours()) Call(mb, "OnApplicationQuit");
            }

            Input.EndFrame();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!Alive(co.owner)) { co.done = true; continue; }
                bool ready = endOfFrame ? co.wait is WaitForEndOfFrame && co.frame <= frame : Ready(co);
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        public static void Reset()
        {
            // an OnDisable or OnDestroy may create an object (a singleton asked for again): destroy it too
            for (int pass = 0; pass < 3 && objects.Exists(go => !go.destroyed); pass++)
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            pendingDestroy.Clear();
            built.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingLoad = null;
            buildDepth = 0;
            frame = 0;
            quitSent = false;
            QuitRequested = false;
            CurrentScene = null;
            Time.Reset();
            Input.Reset();
            Random.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
            Application.targetFrameRate = -1;
            Errors.Clear();
        }
    }
}
