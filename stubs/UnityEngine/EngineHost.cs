// Stand-in for the Unity player loop, driven by the host or a test: objects, lifecycle messages,
// frames with a fixed step, coroutines, deferred destroys, scene loads and queued input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every frame lasts exactly this long in game time, where Unity's frames follow real time
        /// and vary.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> _Objects = new List<GameObject>();
        static readonly List<Behaviour> _Behaviours = new List<Behaviour>();
        static readonly List<CoroutineState> _Coroutines = new List<CoroutineState>();
        static readonly List<KeyValuePair<Object, float>> _Destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> _SceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> _SceneOrder = new List<string>();
        static readonly Queue<Action> _InputFrames = new Queue<Action>();
        static readonly Dictionary<string, MethodInfo> _Methods = new Dictionary<string, MethodInfo>();
        static float _FixedAccumulator;
        static int _FixedSteps;
        static bool _InFrame;

        internal static IEnumerable<GameObject> Objects { get { return _Objects.Where(g => !g._Destroyed).ToArray(); } }

        /// <summary>What the last Repaint pass drew.</summary>
        public static readonly List<GUIRecord> Drawn = new List<GUIRecord>();

        internal static void Register(GameObject go) { _Objects.Add(go); }

        internal static void Created(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null) _Behaviours.Add(b);
        }

        internal static void Activate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c._Destroyed) return;
            if (!b._Awoken)
            {
                b._Awoken = true;
                Invoke(b, "Awake");
            }
            if (b._Enabled) Invoke(b, "OnEnable");
        }

        /// <summary>Calls a message by name, public or not, on the object's class or a base class.</summary>
        public static bool Invoke(object target, string message, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), message, args.Length);
            if (m == null) return false;
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return true;
            }
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (routine != null && mb != null) StartCoroutine(mb, routine, message);
            return true;
        }

        /// <summary>Calls a method by name, public or not, and returns what it returns.</summary>
        internal static object Call(object target, string method, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), method, arg == null ? 0 : 1);
            if (m == null) return null;
            return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
        }

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            string key = type.FullName + ":" + name + ":" + argc;
            MethodInfo found;
            if (_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && (n == argc || n == 0)) { found = m; break; }
                }
            }
            _Methods[key] = found;
            return found;
        }

        #region Frames

        /// <summary>Runs frames: input, fixed steps, Start, Update, coroutines, LateUpdate, OnGUI, destroys.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs the frames of the given time (30 a second).</summary>
        public static void Wait(float seconds)
        {
            Step((int)Math.Round(seconds / FrameTime));
        }

        static Behaviour[] Live()
        {
            return _Behaviours.Where(b => b.isActiveAndEnabled && b._Awoken).ToArray();
        }

        static void Frame()
        {
            _InFrame = true;
            // Every async load requested so far finishes whole at the start of the next frame,
            // where Unity loads in the background over several frames.
            foreach (var load in _AsyncScenes.ToArray())
            {
                _AsyncScenes.Remove(load);
                LoadScene(load.Key);
                load.Value.isDone = true;
            }
            // Holds the frame until requests in flight settle or the time runs out, where Unity
            // never waits on requests.
            WWW.Settle(SettleMilliseconds);
            Input.BeginFrame();
            if (_InputFrames.Count > 0) _InputFrames.Dequeue()();
            Time.frameCount++;
            Time.Advance(FrameTime * Time.timeScale, FrameTime);

            StartPending();
            _FixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // Fixed steps per frame have no cap here, unlike Unity's maximum delta time, so a high
            // timeScale runs every step owed.
            while (_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                _FixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour b in Live()) Invoke(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                _FixedSteps++;
            }
            Time.deltaTime = frameDelta;

            StartPending();
            foreach (Behaviour b in Live()) Invoke(b, "Update");
            RunCoroutines();
            foreach (Behaviour b in Live()) Invoke(b, "LateUpdate");
            RunGUI();
            _InFrame = false;
            EndOfFrame();
        }

        static void StartPending()
        {
            foreach (Behaviour b in Live())
            {
                if (b._Started) continue;
                b._Started = true;
                Invoke(b, "Start");
            }
        }

        static void RunGUI()
        {
            Behaviour[] guis = Live().Where(b => FindMethod(b.GetType(), "OnGUI", 0) != null).ToArray();
            // One Layout pass leads the input events and the Repaint, where Unity runs a Layout
            // pass before each event.
            List<Event> events = new List<Event> { new Event(EventType.Layout) };
            events.AddRange(Input._GUIEvents);
            events.Add(new Event(EventType.Repaint));
            Drawn.Clear();
            foreach (Event e in events)
            {
                Event.current = e;
                GUIUtility._NextID = 0;
                foreach (Behaviour b in guis)
                {
                    if (!b.isActiveAndEnabled) continue;
                    GUI.BeginPass();
                    Invoke(b, "OnGUI");
                }
            }
            Event.current = null;
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj._DestroyPending) return;
            obj._DestroyPending = delay <= 0;
            _Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            if (!_InFrame && delay <= 0) EndOfFrame();
        }

        static void EndOfFrame()
        {
            var due = _Destroys.Where(d => d.Value <= Time.time + 1e-5f).ToList();
            foreach (var d in due) _Destroys.Remove(d);
            foreach (var d in due) DestroyNow(d.Key);
            if (_PendingScene != null)
            {
                string scene = _PendingScene;
                _PendingScene = null;
                LoadScene(scene);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj._Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.Cast<Transform>().ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go._Components.ToArray()) DestroyComponent(c, active);
                go.transform.Detach();
                go._Destroyed = true;
                _Objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                DestroyComponent(comp, comp.gameObject.activeInHierarchy);
                comp.gameObject._Components.Remove(comp);
                return;
            }
            obj._Destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b._Awoken)
            {
                if (active && b._Enabled) Invoke(b, "OnDisable");
                Invoke(b, "OnDestroy");
            }
            _Coroutines.RemoveAll(r => r.Owner == c);
            _Behaviours.Remove(b);
            c._Destroyed = true;
        }

        #endregion

        #region Coroutines

        internal class CoroutineState
        {
            public MonoBehaviour Owner;
            public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public Func<bool> Until;
            public Coroutine Handle;
            public string Name;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            CoroutineState s = new CoroutineState { Owner = owner, Handle = new Coroutine(), Name = name };
            s.Stack.Push(routine);
            _Coroutines.Add(s);
            Advance(s);
            return s.Handle;
        }

        /// <summary>Stops the owner's coroutine of that handle, those started by that method name, or all of them.</summary>
        internal static void StopCoroutines(MonoBehaviour owner, string name, Coroutine handle = null)
        {
            foreach (CoroutineState s in _Coroutines.Where(c => c.Owner == owner && (handle != null ? c.Handle == handle : name == null || c.Name == name)).ToArray())
            {
                _Coroutines.Remove(s);
                s.Handle.isDone = true;
            }
        }

        static void RunCoroutines()
        {
            foreach (CoroutineState s in _Coroutines.ToArray())
            {
                if (!_Coroutines.Contains(s)) continue;
                // A coroutine whose object is inactive is only paused here and goes on once the
                // object is active again, where Unity stops such coroutines for good.
                if (!s.Owner.isActiveAndEnabled && s.Owner.gameObject != null && !s.Owner.gameObject.activeInHierarchy) continue;
                if (s.Until != null && !s.Until()) continue;
                Advance(s);
            }
        }

        /// <summary>Runs the routine to its next yield and sets the condition for going on.</summary>
        static void Advance(CoroutineState s)
        {
            s.Until = null;
            while (s.Stack.Count > 0)
            {
                IEnumerator top = s.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    s.Stack.Clear();
                    break;
                }
                if (!more)
                {
                    s.Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    s.Stack.Push((IEnumerator)y);
                    continue;
                }
                s.Until = Condition(y);
                return;
            }
            s.Handle.isDone = true;
            _Coroutines.Remove(s);
        }

        static Func<bool> Condition(object y)
        {
            WaitForSeconds w = y as WaitForSeconds;
            if (w != null)
            {
                float end = Time.time + w.m_Seconds;
                return () => Time.time >= end - 1e-4f;
            }
            Coroutine c = y as Coroutine;
            if (c != null) return () => c.isDone;
            WWW www = y as WWW;
            if (www != null) return () => www.isDone;
            // Resumes in the coroutine pass after Update once a fixed step has run, not straight
            // after FixedUpdate as in Unity.
            if (y is WaitForFixedUpdate)
            {
                int step = _FixedSteps;
                return () => _FixedSteps > step;
            }
            AsyncOperation op = y as AsyncOperation;
            if (op != null) return () => op.isDone;
            return null;
        }

        #endregion

        #region Scenes

        static string _PendingScene;

        /// <summary>Registers what builds a scene's objects, as the scene file would hold them.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            _SceneBuilders[name] = builder;
            if (!_SceneOrder.Contains(name)) _SceneOrder.Add(name);
        }

        static readonly List<KeyValuePair<string, AsyncOperation>> _AsyncScenes = new List<KeyValuePair<string, AsyncOperation>>();

        internal static AsyncOperation RequestSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            _AsyncScenes.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        internal static void RequestScene(string name)
        {
            _PendingScene = name;
            if (!_InFrame) EndOfFrame();
        }

        static void LoadScene(string name)
        {
            foreach (GameObject go in Objects.Where(g => g.transform.parent == null && !g._KeepOnLoad).ToArray()) DestroyNow(go);
            Application.loadedLevelName = name;
            Application.loadedLevel = _SceneOrder.IndexOf(name);
            Time.LevelLoaded();
            Action builder;
            if (_SceneBuilders.TryGetValue(name, out builder)) builder();
            foreach (Behaviour b in Live()) Invoke(b, "OnLevelWasLoaded", Application.loadedLevel);
        }

        #endregion

        #region Prefabs

        static readonly Dictionary<string, Func<GameObject>> _PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> _Prefabs = new Dictionary<string, GameObject>();

        /// <summary>Registers what builds a prefab the code loads, with the game's real classes (built inactive).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> builder)
        {
            _PrefabBuilders[path] = builder;
            _Prefabs.Remove(path);
        }

        /// <summary>The prefab of a path: an asset, outside every scene; a blank inactive object if none is registered.</summary>
        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (_Prefabs.TryGetValue(path, out prefab) && prefab != null) return prefab;
            Func<GameObject> builder;
            if (_PrefabBuilders.TryGetValue(path, out builder)) prefab = builder();
            else
            {
                prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
                prefab.SetActive(false);
            }
            foreach (GameObject g in prefab.transform.SelfAndDescendants()) _Objects.Remove(g);
            prefab._IsAsset = true;
            _Prefabs[path] = prefab;
            return prefab;
        }

        #endregion

        #region Network

        /// <summary>How long a frame waits for the requests in flight.</summary>
        public static int SettleMilliseconds = 5000;

        /// <summary>Base URLs the game names, mapped to the servers that answer here (a host or test setting).</summary>
        public static readonly Dictionary<string, string> UrlMap = new Dictionary<string, string>();

        internal static string MapUrl(string url)
        {
            foreach (var p in UrlMap)
            {
                if (url.StartsWith(p.Key, StringComparison.Ordinal)) return p.Value + url.Substring(p.Key.Length);
            }
            return url;
        }

        #endregion

        #region Input

        /// <summary>Queues what the player does in one coming frame.</summary>
        public static void QueueFrame(Action input)
        {
            _InputFrames.Enqueue(input);
        }

        /// <summary>A press and release at a GUI point (origin top left): a touch or the mouse, as the platform reads.</summary>
        public static void Tap(Vector2 point)
        {
            Drag(point, point, 0);
        }

        /// <summary>Press at one GUI point, move to the other over the given frames, release.</summary>
        public static void Drag(Vector2 from, Vector2 to, int moves)
        {
            QueueFrame(() => Input.Pointer(from, TouchPhase.Began));
            for (int i = 1; i <= moves; i++)
            {
                Vector2 p = from + (to - from) * ((float)i / moves);
                QueueFrame(() => Input.Pointer(p, TouchPhase.Moved));
            }
            QueueFrame(() => Input.Pointer(to, TouchPhase.Ended));
        }

        /// <summary>A key held down for the given frames (at least one), then released.</summary>
        public static void Key(KeyCode key, int frames = 1)
        {
            QueueFrame(() => Input.Key(key, true));
            for (int i = 1; i < frames; i++) QueueFrame(() => { });
            QueueFrame(() => Input.Key(key, false));
        }

        /// <summary>A key goes down (or up) in the coming frame and stays so, to hold keys together.</summary>
        public static void KeyState(KeyCode key, bool down)
        {
            QueueFrame(() => Input.Key(key, down));
        }

        /// <summary>Text typed into the focused text field.</summary>
        public static void Type(string text)
        {
            QueueFrame(() => Input.Type(text));
        }

        #endregion

        /// <summary>Destroys every object and sets time, input and the drawn record back, for a new run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.Where(g => g.transform.parent == null && !g._KeepOnLoad).ToArray()) DestroyNow(go);
            _Destroys.Clear();
            _Coroutines.RemoveAll(c => c.Owner._Destroyed);
            _InputFrames.Clear();
            _PendingScene = null;
            _AsyncScenes.Clear();
            _FixedAccumulator = 0;
            Input.Reset();
            Drawn.Clear();
            Time.timeScale = 1;
        }
    }

    /// <summary>One thing drawn in the last Repaint pass, in screen coordinates.</summary>
    public class GUIRecord
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public string Texture;

        public override string ToString()
        {
            return Kind + " " + Rect + (Text != null ? " \"" + Text + "\"" : "") + (Texture != null ? " [" + Texture + "]" : "");
        }
    }

    public sealed class Coroutine
    {
        internal bool isDone;
    }

    public class YieldInstruction { }

    /// <summary>Goes on after the next fixed step.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
}
