// Stand-in for the Unity engine: the player loop. It builds the scenes that the host program registers,
// calls the scripts' lifecycle methods by name, runs frames of 1/60 s, coroutines, Invoke, delayed
// Destroy and scene loading, and copies objects for Instantiate. Engine itself is the stand-in's own
// surface for the host program (the example and the tests); the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        internal class SceneData
        {
            public string name;
            public int buildIndex;
            public bool loaded;
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        /// <summary>
        /// Each frame moves the clock by exactly this much, whereas the frame time in Unity varies
        /// from frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        // Where log lines go: kind ("log", "error", "exception") and text.
        public static Action<string, string> Log = (kind, text) => Console.WriteLine(kind + ": " + text);
        public static bool QuitRequested { get; internal set; }
        // How many scene loads have taken effect since the last Reset.
        public static int ScenesLoaded { get; private set; }

        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<(Object obj, float due)> timedDestroys = new List<(Object, float)>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static SceneData active, building;
        static int pendingLoad = -1;
        static bool assetScope;

        static int frame;

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        public static void RegisterResource(string path, Object asset) => resources[path] = asset;
        internal static bool TryGetResource(string path, out Object asset) => resources.TryGetValue(path, out asset);

        // Everything created inside build is an asset (a prefab, a clip...): no lifecycle, never found.
        public static void Assets(Action build)
        {
            assetScope = true;
            try { build(); }
            finally { assetScope = false; }
        }

        // Forgets every scene, object, asset and pending call, and starts the clocks again.
        public static void Reset()
        {
            scenes.Clear();
            resources.Clear();
            foreach (var g in objects.ToList()) Forget(g);
            coroutines.Clear();
            invocations.Clear();
            timedDestroys.Clear();
            pendingDestroys.Clear();
            active = building = null;
            pendingLoad = -1;
            QuitRequested = false;
            ScenesLoaded = 0;
            frame = 0;
            Time.Reset();
            Input.Reset();
            Resources.Clear();
        }

        // A key goes down and stays held until ReleaseKey.
        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void ReleaseKey(KeyCode key) => Input.Release(key);

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        // One frame: Start, FixedUpdate and contacts, Update, Invoke, coroutines, then the end of the
        // frame's destroys and scene load.
        public static void Frame()
        {
            frame++;
            Time.Advance(FrameTime);
            RunStarts();
            // Exactly one FixedUpdate and one physics step run per frame, whatever fixedDeltaTime
            // is. Unity runs as many fixed steps as the elapsed time calls for, which can be none
            // in some frames and several in others.
            if (Time.timeScale > 0 && Time.fixedDeltaTime > 0)
            {
                CallAll("FixedUpdate");
                Physics2D.Step();
            }
            RunStarts();
            // LateUpdate is never called here. Unity calls it on every script after all the
            // Updates of the frame.
            CallAll("Update");
            RunInvocations();
            RunCoroutines();
            Input.EndFrame();
            foreach (var d in timedDestroys.Where(d => d.due <= Time.time).ToList())
            {
                timedDestroys.Remove(d);
                pendingDestroys.Add(d.obj);
            }
            while (pendingDestroys.Count > 0)
            {
                var o = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                LoadNow(index);
            }
        }

        // ---- scenes ----

        internal static int SceneIndex(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        internal static void RequestLoad(int index)
        {
            if (index < 0 || index >= scenes.Count)
                throw new ArgumentException("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
            pendingLoad = index;
        }

        internal static SceneManagement.Scene ActiveScene
            => active == null ? new SceneManagement.Scene() : new SceneManagement.Scene { name = active.name, buildIndex = active.buildIndex };

        static void LoadNow(int index)
        {
            foreach (var root in objects.Where(g => (object)g.transform.parent == null).ToList()) DestroyNow(root);

            building = new SceneData { name = scenes[index].name, buildIndex = index };
            try { scenes[index].build(); }
            finally { active = building; building = null; }
            active.loaded = true;
            var built = objects.Where(g => g.scene == active).ToList();
            foreach (var g in built)
            {
                g.live = true;
                foreach (var c in g.components) FillSerializedDefaults(c);
            }
            foreach (var g in built) ActivateOne(g);
            ScenesLoaded++;
        }

        // ---- objects ----

        internal static void Register(GameObject g)
        {
            g.scene = assetScope ? null : building ?? active;
            if (g.scene == null) return;
            objects.Add(g);
            g.live = g.scene.loaded;
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => g.live && !g.destroyed).ToList();

        // The active scene's objects, inactive ones included, in creation order.
        public static IEnumerable<GameObject> SceneObjects => LiveObjects();

        internal static IEnumerable<Object> FindObjects(Type type)
            => LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>();

        internal static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                int cut = name.IndexOf('/');
                foreach (var root in LiveObjects().Where(g => (object)g.transform.parent == null && g.name == name.Substring(0, cut)))
                {
                    var t = root.transform.Find(name.Substring(cut + 1));
                    if ((object)t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal static object CreateScript(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- lifecycle ----

        // The most derived declaration of a method with that name and number of parameters.
        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = m;
        }

        // Calls a script's method by name, whatever its access; an exception is logged and play goes on.
        public static bool Call(object target, string name, params object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return false;
            Invoke(target, m, args);
            return true;
        }

        internal static void Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
            }
        }

        public static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? string.Empty;
            Log("exception", e.GetType().Name + ": " + e.Message + (where.Length > 0 ? " (" + where + ")" : string.Empty));
        }

        static void ActivateOne(GameObject g, Component only = null)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().Where(c => only == null || c == only).ToList())
            {
                if (mb.destroyed || !g.activeInHierarchy) continue;
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                }
                if (!mb.enabledCalled && mb.enabled && !mb.destroyed && g.activeInHierarchy)
                {
                    mb.enabledCalled = true;
                    Call(mb, "OnEnable");
                }
            }
        }

        internal static void Activate(GameObject root, Component only = null)
        {
            if (only != null) ActivateOne(root, only);
            else foreach (var t in root.transform.Hierarchy().ToList()) ActivateOne(t.gameObject);
        }

        static void Disable(MonoBehaviour mb)
        {
            mb.enabledCalled = false;
            Call(mb, "OnDisable");
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (!g.live || g.destroyed || was == g.activeInHierarchy) return;
            if (!was) Activate(g);
            else
                foreach (var t in g.transform.Hierarchy().ToList())
                    foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().Where(m => m.enabledCalled).ToList())
                    {
                        StopCoroutines(c => ReferenceEquals(c.owner, mb));
                        Disable(mb);
                    }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.enabled) ActivateOne(mb.gameObject, mb);
            else if (mb.enabledCalled) Disable(mb);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>())
                    .Where(mb => mb.enabledCalled && !mb.started && !mb.destroyed).ToList();
                if (due.Count == 0) return;
                foreach (var mb in due)
                {
                    if (mb.started || mb.destroyed || !mb.enabledCalled) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        static void CallAll(string name)
        {
            foreach (var g in LiveObjects())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (mb.started && mb.enabledCalled && !mb.destroyed && g.activeInHierarchy)
                        Call(mb, name);
        }

        // ---- messages ----

        internal static void SendMessage(GameObject g, string name, object value)
        {
            bool received = false;
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                var m = FindMethod(mb.GetType(), name, value == null ? 0 : 1) ?? FindMethod(mb.GetType(), name, 1 - (value == null ? 0 : 1));
                if (m == null || mb.destroyed) continue;
                received = true;
                var ps = m.GetParameters();
                Invoke(mb, m, ps.Length == 0 ? new object[0] : new[] { Convert(value, ps[0].ParameterType) });
            }
            if (!received) Log("error", "SendMessage " + name + " has no receiver!");
        }

        // A message's argument typed as text (an animation event's parameter) becomes the parameter's type.
        static object Convert(object value, Type type)
        {
            if (value == null && type.IsValueType) return Activator.CreateInstance(type);
            if (!(value is string s) || type == typeof(string) || type == typeof(object)) return value;
            if (type.IsEnum) return Enum.Parse(type, s);
            if (type.IsPrimitive) return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
            return null;
        }

        // Collision and trigger messages go to every script of the object, enabled or not.
        internal static void SendPhysics(GameObject g, string name, object arg)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed && !g.destroyed)
                    Call(mb, name, arg);
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            if (t > 0) timedDestroys.Add((obj, Time.time + t));
            else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                var all = g.transform.Hierarchy().Select(t => t.gameObject).ToList();
                foreach (var o in all)
                    foreach (var mb in o.components.OfType<MonoBehaviour>().Where(m => m.enabledCalled).ToList())
                        Disable(mb);
                foreach (var o in all)
                    foreach (var mb in o.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList())
                        Call(mb, "OnDestroy");
                if ((object)g.transform.parentTransform != null) g.transform.parentTransform.children.Remove(g.transform);
                g.transform.parentTransform = null;
                foreach (var o in all) Forget(o);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledCalled) Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                    StopCoroutines(x => ReferenceEquals(x.owner, mb));
                    invocations.RemoveAll(i => ReferenceEquals(i.owner, mb));
                }
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            objects.Remove(g);
            StopCoroutines(c => ReferenceEquals(c.owner.gameObject, g));
            invocations.RemoveAll(i => ReferenceEquals(i.owner.gameObject, g));
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Log("error", "Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(which).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            co.wait = co.routine.Current;
            co.readyFrame = frame + 1;
            if (co.wait is WaitForSeconds s) co.due = Time.time + s.seconds;
            else if (co.wait is WaitForSecondsRealtime r) co.due = Time.realtimeSinceStartup + r.seconds;
            else if (co.wait is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.time >= co.due;
                case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.due;
                case Coroutine inner: return inner.done;
                // A null, a WaitForEndOfFrame or any other value resumes in the next frame's
                // coroutine pass. Unity resumes a WaitForEndOfFrame at the end of the same frame,
                // after rendering.
                default: return frame >= co.readyFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
                if (!co.done && Ready(co)) Step(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
            => invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + time });

        static void RunInvocations()
        {
            foreach (var i in invocations.Where(i => i.due <= Time.time).ToList())
            {
                invocations.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            var root = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            var copy = CloneTree(root, map, pairs);
            copy.name = root.name + "(Clone)";
            foreach (var (from, to) in pairs)
                foreach (var f in SerializedFields(from.GetType()))
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
            var t = copy.transform;
            if ((object)parent != null) t.SetParent(parent, false);
            if (pos.HasValue)
            {
                t.position = pos.Value;
                t.rotation = rot.Value;
            }
            else if (worldStays && (object)parent != null)
            {
                t.position = root.transform.position;
                t.rotation = root.transform.rotation;
            }
            if (copy.scene != null && copy.scene.loaded)
            {
                foreach (var g in t.Hierarchy()) g.gameObject.live = true;
                Activate(copy);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject from, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var to = new GameObject(from.name) { tag = from.tag, layer = from.layer };
            if (!from.activeSelf) to.SetActive(false);
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.localPosition = from.transform.localPosition;
            to.transform.localRotation = from.transform.localRotation;
            to.transform.localScale = from.transform.localScale;
            foreach (var c in from.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var nc = (Component)CreateScript(c.GetType());
                to.Attach(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var child in from.transform.children)
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.parentTransform = to.transform;
                to.transform.children.Add(cc.transform);
            }
            return to;
        }

        // The fields the engine serializes: public or [SerializeField], not static, of a type it can store.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Storable(f.FieldType))
                        yield return f;
        }

        static bool Storable(Type t)
        {
            // Arrays of arrays and lists of lists count as storable here, although Unity's
            // serializer skips such nested containers.
            if (t.IsArray) return Storable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Storable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || typeof(UnityEventBase).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine"
                || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
        {
            if (v == null) return EmptyOf(type);
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is UnityEventBase e) return e.Copy(x => map.TryGetValue(x, out var y) ? y : x);
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Namespace == "UnityEngine") return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map), i);
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var item in list) r.Add(CopyValue(item, t.GetGenericArguments()[0], map));
                return r;
            }
            var copy = t.IsValueType ? v : CreateScript(t);
            foreach (var f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), f.FieldType, map));
            return copy;
        }

        static object EmptyOf(Type type)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsClass && type != typeof(string) && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false))
                return CreateScript(type);
            // A null string field stays null here, whereas Unity's serializer gives a serialized
            // string field an empty string.
            return null;
        }

        // Null serializable lists, arrays and [Serializable] objects become empty ones, as the engine's
        // serializer leaves them.
        internal static void FillSerializedDefaults(object target)
        {
            foreach (var f in SerializedFields(target.GetType()))
                if (f.GetValue(target) == null && EmptyOf(f.FieldType) is object empty)
                    f.SetValue(target, empty);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int readyFrame;
        internal float due;
        internal bool done;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// This is a plain class here, recognised only by the type switch in Ready. In Unity it derives
    /// from CustomYieldInstruction.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }
}
