// Unity engine stand-in: the player loop (lifecycle, coroutines, Invoke, Destroy, level loads) and
// the host's calls. Frames and time are simulated by the host, so runs are deterministic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does between the scripts: the test or example drives it frame by frame.
    /// </summary>
    public static class Host
    {
        /// <summary>Runs one frame that lasts the given real seconds.</summary>
        public static void Frame(float seconds = 1f / 30f) { Scene.Frame(seconds); }

        /// <summary>Runs frames for the given real seconds.</summary>
        public static void Run(float seconds, float frame = 1f / 30f)
        {
            for (int i = (int)Math.Round(seconds / frame); i > 0; i--) Scene.Frame(frame);
        }

        /// <summary>The key is pressed and released during the next frame.</summary>
        public static void Press(KeyCode key) { Input.next.Add(key); }

        /// <summary>Empties the scene and puts time, preferences, input and recorded calls back.</summary>
        public static void Reset()
        {
            Scene.objects.Clear();
            Scene.pending.Clear();
            Scene.coroutines.Clear();
            Scene.invokes.Clear();
            Scene.destroys.Clear();
            Scene.unload.Clear();
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Input.next.Clear();
            Input.now.Clear();
            Application.Reset();
            Random.InitState(0);
            RenderSettings.ambientLight = new Color(0.2f, 0.2f, 0.2f);
            Cursor.visible = true;
            AndroidJavaClass.calls.Clear();
            ConsoliAds.Reset();
            GameAnalyticsSDK.GameAnalytics.events.Clear();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Func<bool> ready;
        internal bool done;
    }

    internal static class Scene
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public double at; public float rate; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<double, Object>> destroys = new List<KeyValuePair<double, Object>>();
        internal static readonly List<GameObject> unload = new List<GameObject>();
        internal static bool inFrame;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Frame(float seconds)
        {
            inFrame = true;
            Time.Advance(seconds);
            Input.now.Clear();
            Input.now.UnionWith(Input.next);
            Input.next.Clear();

            // A loaded scene: Awake and OnEnable of everything the host built, then Start, then Update.
            var waking = pending.ToArray();
            pending.Clear();
            foreach (var mb in waking)
            {
                mb.loaded = true;
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
            }
            foreach (var mb in Running(false))
            {
                mb.started = true;
                Call(mb, "Start", null);
            }
            foreach (var mb in Running(true)) Call(mb, "Update", null);
            foreach (var mb in Running(true))
            {
                var anim = mb.GetComponent<Animator>();
                if (anim && anim.enabled) Call(mb, "OnAnimatorMove", null);
            }
            foreach (var go in objects.ToArray())
                foreach (var agent in go.components.OfType<AI.NavMeshAgent>())
                    if (agent.enabled && go.activeInHierarchy) agent.Move(Time.deltaTime);

            foreach (var c in coroutines.ToArray())
                if (coroutines.Contains(c) && c.ready()) Step(c);

            foreach (var i in invokes.Where(i => i.at <= Time.now).ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.rate < 0) invokes.Remove(i);
                else i.at += i.rate;
                if (!i.owner.destroyed) Call(i.owner, i.method, null);
            }

            foreach (var d in destroys.Where(d => d.Key <= Time.now).ToArray())
            {
                destroys.Remove(d);
                Remove(d.Value);
            }
            foreach (var go in unload.ToArray()) if (!go.keptOnLoad && go.transform.parent == null) Remove(go);
            unload.Clear();
            inFrame = false;
        }

        static IEnumerable<MonoBehaviour> Running(bool started)
        {
            return objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
                .Where(mb => mb.loaded && mb.started == started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy);
        }

        internal static void Created(MonoBehaviour mb)
        {
            // Outside a host frame the behaviour waits in pending, so its Awake and OnEnable run
            // only at the start of the next Host.Frame; Unity calls Awake and OnEnable during
            // Instantiate or AddComponent itself.
            if (!inFrame)
            {
                pending.Add(mb);
                return;
            }
            mb.loaded = true;
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable", null);
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go, bool includeInactive)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) yield return mb;
            foreach (var child in go.transform.children.ToArray())
                if (includeInactive || child.gameObject.activeSelf)
                    foreach (var mb in Behaviours(child.gameObject, includeInactive)) yield return mb;
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (var mb in Behaviours(go, false).Where(mb => mb.loaded).ToList())
            {
                if (active) Wake(mb);
                else
                {
                    if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
                    mb.StopAllCoroutines();
                }
            }
        }

        static void Remove(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go)
            {
                foreach (var child in go.transform.children.ToArray()) Remove(child.gameObject);
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.loaded && mb.awoken && mb.enabled && go.activeInHierarchy) Call(mb, "OnDisable", null);
                    if (mb.awoken) Call(mb, "OnDestroy", null);
                }
                go.transform.parent = null;
                foreach (var c in go.components) Forget(c);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.loaded && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
                    Call(mb, "OnDestroy", null);
                }
                c.gameObject.components.Remove(c);
                Forget(c);
            }
            obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            coroutines.RemoveAll(co => ReferenceEquals(co.owner, c));
            invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
        }

        internal static void LoadLevel()
        {
            // Only the root objects already in the scene are queued, to be removed at the end of
            // the frame unless kept on load; no level is read or built, unlike Unity, which also
            // brings in the objects of the named or numbered level.
            unload.AddRange(objects.Where(g => g.transform.parent == null));
        }

        /// <summary>Runs a coroutine to its next yield and works out when it may go on.</summary>
        internal static void Step(Coroutine c)
        {
            bool moved;
            try { moved = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.Log(e);
                moved = false;
            }
            if (!moved)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            int frame = Time.frameCount;
            double now = Time.now, real = Time.realtimeSinceStartup;
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.ready = () => Time.now >= now + w.seconds - 1e-6; break;
                case WaitForSecondsRealtime w: c.ready = () => Time.realtimeSinceStartup >= real + w.seconds - 1e-6; break;
                case Coroutine other: c.ready = () => other.done; break;
                case CustomYieldInstruction y: c.ready = () => !y.keepWaiting; break;
                case IEnumerator nested:
                    var inner = c.owner.StartCoroutine(nested);
                    c.ready = () => inner == null || inner.done;
                    break;
                default: c.ready = () => Time.frameCount > frame; break;
            }
        }

        internal static MethodInfo Method(Type type, string name, Type argument)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message method (public or not) as the engine does; returns whether there was one.</summary>
        internal static bool Call(Component target, string name, object value)
        {
            var m = Method(target.GetType(), name, null);
            if (m == null) return false;
            var parameters = m.GetParameters();
            if (parameters.Length == 1 && value != null && !parameters[0].ParameterType.IsInstanceOfType(value)) return false;
            try
            {
                var result = m.Invoke(target, parameters.Length == 1 ? new[] { value } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
            return true;
        }

        /// <summary>Copies an object and its children; fields that point inside the copied tree point at the copies.</summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CloneTree(original, map);
            foreach (var pair in map)
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, pair.Value, map);
            foreach (var mb in Behaviours(copy, true).ToList()) Created(mb);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name + (map.Count == 0 ? "(Clone)" : ""));
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var c in original.components)
                if (!(c is Transform)) map[c] = copy.Attach(c.GetType());
            foreach (var child in original.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
                childCopy.transform.localPosition = child.localPosition;
                childCopy.transform.localRotation = child.localRotation;
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true) || t.Assembly == typeof(Object).Assembly;
                    if (f.IsNotSerialized || f.IsInitOnly || !serialized) continue;
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
                    return array;
                // A dictionary field is copied with the same entries, none of them remapped; Unity
                // does not serialize dictionaries, so its Instantiate leaves such a field as the
                // new object's constructor or initializer set it.
                case IDictionary d: return Activator.CreateInstance(d.GetType(), d);
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var item in l) list.Add(Remap(item, map));
                    return list;
                default: return value;
            }
        }
    }

    public static class Time
    {
        internal static double now;
        public static float time { get { return (float)now; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            now += deltaTime;
            // Real time here is the sum of the simulated frame lengths passed to Host, not the
            // wall clock Unity reads, so WaitForSecondsRealtime and realtimeSinceStartup follow
            // the host's frames exactly.
            realtimeSinceStartup += seconds;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode { Tab, Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return now.Contains(key); }
        /// <summary>
        /// A key given to Host.Press counts as both down and up in the same frame; in Unity
        /// GetKeyUp becomes true only in the frame the key is released, usually later than
        /// GetKeyDown.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return now.Contains(key); }
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();
        public static void Log(object message) { if (unityLogger.logEnabled) Console.WriteLine(message); }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>Pages opened with OpenURL, for the host to read.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested { get; private set; }
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; }
        /// <summary>
        /// Settable so the host can pick the platform, and Reset sets it to Android; in Unity this
        /// property is read-only and reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get; set; }
        public static string productName { get; set; }

        /// <summary>Records the level; at the end of the frame the objects of the old one go, unless kept on load.</summary>
        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            Scene.LoadLevel();
        }

        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Scene.LoadLevel();
        }

        public static void OpenURL(string url)
        {
            // The address is only recorded for the host and logged; Unity hands it to the system
            // to open.
            openedURLs.Add(url);
            Debug.Log("OpenURL " + url);
        }

        /// <summary>
        /// Only sets a flag for the host to read; Unity closes the running player here, though it
        /// ignores the call in the editor.
        /// </summary>
        public static void Quit() { quitRequested = true; }

        internal static void Reset()
        {
            openedURLs.Clear();
            quitRequested = false;
            loadedLevel = 0;
            loadedLevelName = "";
            platform = RuntimePlatform.Android;
            productName = "Game";
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Only ints are kept, in memory, and Host.Reset clears them; Unity's PlayerPrefs also hold
        /// floats and strings and keep them on disk between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    /// <summary>
    /// The header text and space height are dropped; Unity keeps them in read-only fields that its
    /// inspector reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
