// Stand-in for the Unity engine: the frame loop, script messages, copies, scenes and the host calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static double timeAsDouble;

        public static float deltaTime { get; internal set; }

        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }

    public enum PointerAction
    {
        Down,
        Drag,
        Up
    }

    /// <summary>
    /// The calls that the program hosting the scripts makes: Unity's own part, played by the example.
    /// </summary>
    public static class Host
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Registers the code that builds the named scene.</summary>
        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Engine.Frame();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.Set(key, down);
        }

        /// <summary>
        /// Sends a pointer event to the object, offset in pixels from its centre, as the event system
        /// would for a touch on it.
        /// </summary>
        public static void Pointer(GameObject target, PointerAction action, Vector2 offset)
        {
            if (!Reachable(target))
            {
                throw new ArgumentException(target.name + " can't be reached");
            }
            Vector3 centre = target.transform.position;
            var data = new PointerEventData { position = new Vector2(centre.x, centre.y) + offset };
            for (Transform t = target.transform; (object)t != null; t = t.parentT)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    if (c is Behaviour b && !b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (action == PointerAction.Down && c is IPointerDownHandler down)
                    {
                        down.OnPointerDown(data);
                        handled = true;
                    }
                    else if (action == PointerAction.Drag && c is IDragHandler drag)
                    {
                        drag.OnDrag(data);
                        handled = true;
                    }
                    else if (action == PointerAction.Up && c is IPointerUpHandler up)
                    {
                        up.OnPointerUp(data);
                        handled = true;
                    }
                }
                if (handled)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Whether a tap can reach the object: it is active, and no CanvasGroup on it or above it
        /// blocks raycasts or is not interactable.
        /// </summary>
        public static bool Reachable(GameObject target)
        {
            return target.activeInHierarchy && !AnyGroup(target.transform, g => !g.blocksRaycasts || !g.interactable);
        }

        /// <summary>Whether a CanvasGroup on the object or above it passes the test.</summary>
        static bool AnyGroup(Transform t, Func<CanvasGroup, bool> test)
        {
            for (; (object)t != null; t = t.parentT)
            {
                CanvasGroup group = t.gameObject.GetComponent<CanvasGroup>();
                if (group != null && test(group))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// What the screen shows, a line each: visible texts, the last frame's GUI labels and each
        /// model drawn (a MeshRenderer on an active object) with its position, heading and scale.
        /// </summary>
        public static List<string> Screen()
        {
            var lines = new List<string>();
            foreach (Text text in Object.FindObjectsOfType<Text>())
            {
                if (Visible(text))
                {
                    lines.Add("text " + text.name + ": " + text.text);
                }
            }
            foreach (string label in GUI.labels)
            {
                lines.Add("gui " + label);
            }
            foreach (MeshRenderer model in Object.FindObjectsOfType<MeshRenderer>())
            {
                Transform t = model.transform;
                string name = model.name;
                for (Transform p = t.parentT; (object)p != null; p = p.parentT)
                {
                    name = p.name + "/" + name;
                }
                Vector3 scale = t.lossyScale;
                lines.Add("model " + name + " " + t.position + " heading " + t.eulerAngles.y.ToString("F0", CultureInfo.InvariantCulture)
                    + ((scale - Vector3.one).sqrMagnitude > 1e-6f ? " scale " + scale : ""));
            }
            return lines;
        }

        static bool Visible(Text text)
        {
            Vector3 scale = text.transform.lossyScale;
            Vector3 pos = text.transform.position;
            if (!text.enabled || scale.x == 0 || scale.y == 0 || pos.x < 0 || pos.x > 1280 || pos.y < 0 || pos.y > 720)
            {
                return false;
            }
            return !AnyGroup(text.transform, g => g.alpha <= 0);
        }

        /// <summary>
        /// Builds a prefab: every object made inside is outside all scenes and gets no messages.
        /// </summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            Engine.prefabDepth++;
            try
            {
                return build();
            }
            finally
            {
                Engine.prefabDepth--;
            }
        }

        public static void SetLayerName(int layer, string name)
        {
            LayerMask.names[layer] = name;
        }

        /// <summary>Destroys every object, kept ones too, and drops pending work (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if ((object)go.transform.parentT == null)
                {
                    Engine.DestroyNow(go);
                }
            }
            Engine.toDestroy.Clear();
            Engine.invokes.Clear();
            Engine.coroutines.Clear();
            Engine.pendingScene = null;
            Engine.loading = null;
            Input.Clear();
        }
    }

    internal static class Engine
    {
        internal const float FixedStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Component> pending = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static int prefabDepth;
        internal static int deferDepth;
        internal static string pendingScene;
        internal static string activeScene = string.Empty;
        internal static AsyncOperation loading;
        static double fixedTime;

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float repeat;
        }

        internal static void Frame()
        {
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
            if (loading != null)
            {
                if (loading.progress < 0.9f)
                {
                    loading.progress = 0.9f;
                }
                else if (loading.allowSceneActivation)
                {
                    AsyncOperation op = loading;
                    loading = null;
                    LoadNow(op.scene);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }

            Time.frameCount++;
            Time.timeAsDouble += Host.FrameTime;
            // Time.deltaTime here is always Host.FrameTime (1/60 s), outside FixedUpdate, whatever
            // the real elapsed time. In Unity it follows the measured frame time.
            Time.deltaTime = Host.FrameTime;

            foreach (MonoBehaviour mb in scripts.ToArray())
            {
                if (!mb.started && mb.live && !mb.destroyed)
                {
                    mb.started = true;
                    Send(mb, "Start", null);
                }
            }

            while (fixedTime + FixedStep <= Time.timeAsDouble + 1e-9)
            {
                fixedTime += FixedStep;
                Time.deltaTime = FixedStep;
                Each("FixedUpdate");
                Physics.Simulate(FixedStep);
                Time.deltaTime = Host.FrameTime;
            }

            // No LateUpdate message is sent in this frame loop, unlike Unity, which calls
            // LateUpdate after Update and the coroutines on every active script.
            Each("Update");
            RunInvokes();
            RunCoroutines();

            GUI.labels.Clear();
            Each("OnGUI");

            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (obj is GameObject g)
                {
                    DestroyNow(g);
                }
                else if (obj is Component c && !c.destroyed)
                {
                    DestroyComponent(c);
                }
            }
            Input.EndFrame();
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
            {
                if (mb.started && mb.live && !mb.destroyed)
                {
                    Send(mb, message, null);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.due > Time.timeAsDouble + 1e-9 || !invokes.Contains(inv))
                {
                    continue;
                }
                if (inv.owner == null)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.repeat > 0)
                {
                    inv.due += inv.repeat;
                }
                else
                {
                    invokes.Remove(inv);
                }
                Send(inv.owner, inv.method, null);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.resumeFrame < Time.frameCount && co.resumeTime <= Time.timeAsDouble + 1e-9 && coroutines.Contains(co))
                {
                    Step(co);
                }
            }
        }

        /// <summary>Runs a coroutine to its next yield.</summary>
        internal static void Step(Coroutine co)
        {
            if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
            {
                coroutines.Remove(co);
                return;
            }
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            co.resumeFrame = Time.frameCount;
            // Only WaitForSeconds is honoured. Any other yielded value resumes the routine on the
            // next frame: null, an AsyncOperation, a nested coroutine, or an end-of-frame or
            // fixed-update wait. Unity instead waits for the operation or nested coroutine to
            // finish, and runs end-of-frame waits later in the same frame.
            co.resumeTime = co.routine.Current is WaitForSeconds wait ? Time.timeAsDouble + wait.seconds : 0;
        }

        /// <summary>
        /// Calls a message on a script: the most derived method of that name, at any access level.
        /// </summary>
        internal static void Send(MonoBehaviour mb, string message, object arg)
        {
            MethodInfo m = Find(mb.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && !go.isPrefab)
            {
                scripts.Add(mb);
            }
            return c;
        }

        /// <summary>A component just added: woken now, or with the rest of a scene or copy.</summary>
        internal static void Added(Component c)
        {
            if (c.go.isPrefab)
            {
                return;
            }
            if (deferDepth > 0)
            {
                pending.Add(c);
            }
            else if (c.go.activeInHierarchy)
            {
                Activate(c);
            }
        }

        static void Flush()
        {
            Component[] list = pending.ToArray();
            pending.Clear();
            foreach (Component c in list)
            {
                if (!c.destroyed && c.go.activeInHierarchy)
                {
                    Activate(c);
                }
            }
        }

        static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour mb)
                {
                    Send(mb, "Awake", null);
                }
            }
            bool enabled = !(c is Behaviour b) || b.enabled;
            if (enabled && !c.live && !c.destroyed && c.go.activeInHierarchy)
            {
                c.live = true;
                c.EngineEnable();
                if (c is MonoBehaviour mb)
                {
                    Send(mb, "OnEnable", null);
                }
            }
        }

        static void Deactivate(Component c)
        {
            if (!c.live)
            {
                return;
            }
            c.live = false;
            c.EngineDisable();
            if (c is MonoBehaviour mb)
            {
                // Disabling a script also ends its coroutines here, because EnabledChanged reaches
                // this path. In Unity, a disabled MonoBehaviour keeps its coroutines running; they
                // stop only when the GameObject is deactivated or destroyed.
                coroutines.RemoveAll(co => co.owner == mb);
                Send(mb, "OnDisable", null);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go.isPrefab || !b.go.activeInHierarchy || pending.Contains(b))
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        /// <summary>Wakes or puts to sleep the part of the hierarchy whose activity flipped.</summary>
        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (go.isPrefab || was == now)
            {
                return;
            }
            Walk(go.transform, now, true);
        }

        // The object whose activity flipped is walked even when it was the one switched off; below
        // it, objects that are inactive themselves keep their state.
        static void Walk(Transform t, bool now, bool top = false)
        {
            if (!top && !t.gameObject.active)
            {
                return;
            }
            foreach (Component c in t.gameObject.components.ToArray())
            {
                if (pending.Contains(c))
                {
                    continue;
                }
                if (now)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c);
                }
            }
            foreach (Transform child in t.children.ToArray())
            {
                Walk(child, now);
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            if ((object)go.transform.parentT != null)
            {
                go.transform.parentT.children.Remove(go.transform);
                go.transform.parentT = null;
            }
            Teardown(go);
        }

        static void Teardown(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                Teardown(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            Deactivate(c);
            if (c is MonoBehaviour mb)
            {
                if (c.awoken)
                {
                    Send(mb, "OnDestroy", null);
                }
                scripts.Remove(mb);
            }
            c.destroyed = true;
            if (!(c is Transform))
            {
                c.go.components.Remove(c);
            }
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = name;
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            loading = new AsyncOperation { scene = name };
            return loading;
        }

        static void LoadNow(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if ((object)go.transform.parentT == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            toDestroy.RemoveAll(o => o.destroyed);
            activeScene = name;
            deferDepth++;
            try
            {
                scenes[name]();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                Flush();
            }
        }

        /// <summary>
        /// Copies an object with its hierarchy as Unity does: new scripts, then serialized fields,
        /// references inside the copy pointing at the copies; then Awake and OnEnable.
        /// </summary>
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            deferDepth++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map, pairs);
                copy.name = source.name + "(Clone)";
                copy.transform.localPos = position;
                copy.transform.localRot = rotation;
                foreach ((Component from, Component to) in pairs)
                {
                    CopyFields(from, to, map);
                }
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                Flush();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            copy.transform.CopyFrom(source.transform);
            if ((object)parent != null)
            {
                copy.transform.parentT = parent;
                parent.children.Add(copy.transform);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component made = Attach(copy, c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)made).enabled = b.enabled;
                }
                map[c] = made;
                pairs.Add((c, made));
                Added(made);
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        static readonly object Skip = new object();

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    object value = CopyValue(f.GetValue(from), map);
                    if (value != Skip)
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A delegate in a copied field is passed to the clone as the same reference. Unity
            // does not serialize plain delegate fields, so its clone keeps whatever the new
            // script's own initializer gives.
            if (value == null || value is string || value is Delegate)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item = CopyValue(array.GetValue(i), map);
                    copy.SetValue(item == Skip ? null : item, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object c = CopyValue(item, map);
                    copy.Add(c == Skip ? null : c);
                }
                return copy;
            }
            // Any struct, and any class marked Serializable, is copied field by field. Private
            // nested fields are included even without SerializeField. Unity copies only the public
            // or SerializeField fields of such nested types, and only for types marked
            // Serializable.
            if (type.IsValueType || type.IsSerializable)
            {
                object copy = type.IsValueType ? value : (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized)
                    {
                        continue;
                    }
                    object v = CopyValue(f.GetValue(value), map);
                    if (v != Skip)
                    {
                        f.SetValue(copy, v);
                    }
                }
                return copy;
            }
            return Skip;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;

        public float progress { get; internal set; }

        public bool isDone { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Loads the scene at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        /// <summary>
        /// Prepared (progress 0.9) after a frame; switches the frame after allowSceneActivation is set.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadSceneAsync(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }
    }
}
