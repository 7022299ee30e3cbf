// Plain stand-in for Unity's engine (frame loop, time, coroutines, input and IMGUI buttons), written for this
// project. Engine is the host-facing side: the host registers scenes and prefabs, sets keys and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float StepSeconds = 1f / 60f;

        public static event Action PhysicsUpdate;
        public static event Action TweenUpdate;
        public static event Action Resetting;

        public static string[] LayerNames = new string[32];
        public static Action<string> Output = Console.WriteLine;
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<KeyCode, int> Keys = new Dictionary<KeyCode, int>();
        internal static readonly HashSet<string> GuiClicks = new HashSet<string>();
        internal static AsyncOperation PendingScene;
        internal static bool InGui;

        private static readonly List<Component> Behaviours = new List<Component>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Timer> Timers = new List<Timer>();
        private static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static GameObject _assets;

        private class Timer
        {
            public double At;
            public Component Owner;
            public Action Action;
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = StepSeconds;
            Time.deltaTime = StepSeconds * Time.timeScale;
            Time.timeValue += Time.deltaTime;
            Time.unscaledTimeValue += StepSeconds;

            foreach (Component c in Behaviours.ToArray())
            {
                if (!c.started && c.awoken && Alive(c))
                {
                    c.started = true;
                    Call(c, "Start");
                }
            }
            Guard(PhysicsUpdate);
            Broadcast("Update");
            StepCoroutines(false);
            foreach (Timer timer in Timers.ToArray())
            {
                if (timer.At <= Time.timeValue && Timers.Remove(timer) && (ReferenceEquals(timer.Owner, null) || !timer.Owner.destroyed))
                {
                    Guard(timer.Action);
                }
            }
            Guard(TweenUpdate);
            Broadcast("LateUpdate");
            InGui = true;
            Broadcast("OnGUI");
            InGui = false;
            GuiClicks.Clear();
            StepCoroutines(true);
            foreach (Object o in PendingDestroy.ToArray())
            {
                DestroyNow(o);
            }
            PendingDestroy.Clear();
            SceneManager.Step();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / StepSeconds);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Timers.Clear();
            PendingDestroy.Clear();
            Scenes.Clear();
            Prefabs.Clear();
            Keys.Clear();
            GuiClicks.Clear();
            Exceptions.Clear();
            PendingScene = null;
            _assets = null;
            LayerNames = new string[32];
            Time.timeScale = 1;
            Time.timeValue = Time.unscaledTimeValue = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0;
            PlayerPrefs.Unload();
            Resources.Unload();
            Guard(Resetting);
        }

        public static void RegisterScene(string name, Action build)
        {
            Scenes[name] = build;
        }

        /// <summary>
        /// Keeps a built object as an asset that Resources.Load returns; it never wakes and survives scene loads.
        /// </summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            if (_assets == null)
            {
                _assets = new GameObject("Assets");
                _assets.SetActive(false);
                _assets.dontDestroy = true;
            }
            prefab.transform.SetParent(_assets.transform, false);
            prefab.SetActive(true);
            Prefabs[path] = prefab;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (!down)
            {
                Keys.Remove(key);
            }
            else if (!Keys.ContainsKey(key))
            {
                Keys[key] = Time.frameCount + 1;
            }
        }

        public static void ClickGui(string label)
        {
            GuiClicks.Add(label);
        }

        internal static void Register(Component c)
        {
            Dictionary<string, MethodInfo> messages = MessagesOf(c.GetType());
            if (messages.Count > 0)
            {
                Behaviours.Add(c);
            }
        }

        internal static void Schedule(Object obj, float t)
        {
            if (t > 0)
            {
                Timers.Add(new Timer { At = Time.timeValue + t, Action = () => PendingDestroy.Add(obj) });
            }
            else if (!PendingDestroy.Contains(obj))
            {
                PendingDestroy.Add(obj);
            }
        }

        private static bool Alive(Component c)
        {
            return !c.destroyed && c.IsEnabled && c.gameObject.activeInHierarchy;
        }

        private static void Broadcast(string message)
        {
            foreach (Component c in Behaviours.ToArray())
            {
                if (c.started && Alive(c))
                {
                    Call(c, message);
                }
            }
        }

        private static void Guard(Action action)
        {
            if (action == null)
            {
                return;
            }
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        private static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Exceptions.Add(e);
            Output(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        private static Dictionary<string, MethodInfo> MessagesOf(Type type)
        {
            Dictionary<string, MethodInfo> found;
            if (Messages.TryGetValue(type, out found))
            {
                return found;
            }
            found = new Dictionary<string, MethodInfo>();
            foreach (string name in new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnGUI", "OnDisable", "OnDestroy" })
            {
                MethodInfo m = Find(type, name, 0);
                if (m != null)
                {
                    found[name] = m;
                }
            }
            Messages[type] = found;
            return found;
        }

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static void Call(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name, 1);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(c, new[] { arg });
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Call(Component c, string name)
        {
            MethodInfo m;
            if (!MessagesOf(c.GetType()).TryGetValue(name, out m) && (m = Find(c.GetType(), name, 0)) == null)
            {
                return;
            }
            try
            {
                m.Invoke(c, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        /// <summary>
        /// Awake once, then OnEnable for an enabled component, while its object stays active.
        /// </summary>
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (!c.enableCalled && !c.destroyed && c.IsEnabled && c.gameObject.activeInHierarchy)
            {
                c.enableCalled = true;
                Call(c, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        private static void Activate(GameObject go)
        {
            if (!go.activeSelfFlag || go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                Activate(child.gameObject);
            }
        }

        private static void Deactivate(GameObject go)
        {
            if (!go.activeSelfFlag && go.components.TrueForAll(c => !c.enableCalled))
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.enableCalled)
                {
                    c.enableCalled = false;
                    Call(c, "OnDisable");
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                Finish(c);
                c.gameObject.components.Remove(c);
                return;
            }
            go.transform.SetParent(null, true);
            DestroyTree(go);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                Finish(c);
            }
            go.destroyed = true;
            Objects.Remove(go);
        }

        private static void Finish(Component c)
        {
            if (c.enableCalled)
            {
                c.enableCalled = false;
                Call(c, "OnDisable");
            }
            if (c.awoken)
            {
                Call(c, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
            }
            c.destroyed = true;
            Behaviours.Remove(c);
        }

        /// <summary>
        /// Destroys every root object of the current scene, all but those kept with DontDestroyOnLoad.
        /// </summary>
        internal static void ClearScene()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroy)
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void AddTimer(float seconds, Component owner, Action action)
        {
            Timers.Add(new Timer { At = Time.timeValue + seconds, Owner = owner, Action = action });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner };
            co.Stack.Push(routine);
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in Coroutines)
            {
                if (co.Owner == (object)owner)
                {
                    co.done = true;
                }
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (!co.done && Object.IsNull(co.Owner))
                {
                    co.done = true;
                }
                if (!co.done && Ready(co, endOfFrame))
                {
                    Advance(co);
                }
            }
            Coroutines.RemoveAll(c => c.done);
        }

        private static bool Ready(Coroutine co, bool endOfFrame)
        {
            object wait = co.Waiting;
            if (wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (wait is WaitForSeconds seconds)
            {
                return Time.timeValue >= co.Until;
            }
            if (wait is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }
            if (wait is AsyncOperation op)
            {
                return op.isDone;
            }
            if (wait is Coroutine other)
            {
                return other.done;
            }
            return Time.frameCount > co.Frame;
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0)
                    {
                        co.done = true;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Waiting = current;
                co.Frame = Time.frameCount;
                if (current is WaitForSeconds w)
                {
                    co.Until = Time.timeValue + w.Seconds;
                }
                return;
            }
        }
    }

    public static class Time
    {
        internal static double timeValue, unscaledTimeValue;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }

        public static float time
        {
            get { return (float)timeValue; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledTimeValue; }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal int Frame;
        internal double Until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public enum KeyCode
    {
        None,
        Space,
        LeftArrow,
        RightArrow,
        UpArrow,
        DownArrow,
        LeftControl,
        RightControl,
        A,
        B,
        F,
        L,
        M,
        P
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            return Engine.Keys.ContainsKey(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return Engine.Keys.TryGetValue(key, out frame) && frame == Time.frameCount;
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    [Serializable]
    public class GUIStyle
    {
    }

    public static class GUI
    {
        /// <summary>
        /// True once, in the OnGUI pass after the host clicked a button with this label.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            return Engine.InGui && Engine.GuiClicks.Remove(text);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }
}
