// Stand-in for the game engine's player loop and host side: scene registry and loading, message
// sending, the frame (fixed steps, Update, coroutines, Invoke, LateUpdate, destroys), time, input,
// logging, the screen, player prefs and the phone's vibration. The example is the host that drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal int handle;
        internal bool loaded = true;
        internal HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        internal HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
    }

    /// <summary>The host's side of the engine: scenes, frames, pointer and clicks.</summary>
    public static class EngineHost
    {
        internal static List<GameObject> allObjects = new List<GameObject>();
        internal static List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene;
        internal static bool building;
        internal static List<Object> pendingDestroys = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static event Action FrameEnd;
        static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string pendingLoad;
        static long order;
        static int sceneHandles;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Every frame advances time by exactly this much, whereas Unity's frame time follows real
        /// time and varies.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        /// <summary>Unloads everything and clears prefs, time, input, physics settings and scenes.</summary>
        public static void Reset()
        {
            foreach (var s in scenes.ToList())
                Unload(s);
            allObjects.Clear();
            scenes.Clear();
            activeScene = null;
            builders.Clear();
            pendingLoad = null;
            pendingDestroys.Clear();
            coroutines.Clear();
            invokes.Clear();
            PlayerPrefs.DeleteAll();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            // Random is reseeded with 1 on each reset, so runs repeat, while Unity picks a varying
            // seed at startup.
            Random.rng = new System.Random(1);
        }

        public static void RegisterScene(string name, Action builder) => builders[name] = builder;
        internal static bool HasScene(string name) => builders.ContainsKey(name);
        internal static void RequestLoad(string name) => pendingLoad = name;

        /// <summary>Loads a registered scene at once, as at the end of a frame.</summary>
        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            ApplyPendingLoad();
        }

        /// <summary>Marks an object built for a scene as a prefab: in no scene, no messages.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.isAsset = true;
            SetScene(go, null);
        }

        /// <summary>Every object of the loaded scenes, in creation order.</summary>
        public static IEnumerable<GameObject> Objects => allObjects.Where(go => go.IsLive);

        public static void Press(float x, float y) => Input.Press(new Vector2(x, y));
        public static void Move(float x, float y) => Input.MoveTo(new Vector2(x, y));
        public static void Release() => Input.Release();

        /// <summary>Clicks a button as a finger would: only an active, interactable one reacts.</summary>
        public static bool Click(Button button)
        {
            if (!button || !button.isActiveAndEnabled || !button.interactable)
                return false;
            Call(button.onClick.Invoke);
            return true;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
                Frame();
        }

        public static void Frame()
        {
            Time.BeginFrame();
            RunStarts();
            // Fixed steps are not capped per frame here, whereas Unity limits the catch-up by
            // Time.maximumDeltaTime.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
                if (Physics.autoSimulation && activeScene != null)
                    Physics.Step(activeScene, Time.fixedDeltaTime);
            }
            Time.deltaTime = FrameTime;
            RunStarts();
            Send("Update");
            RunCoroutines();
            RunInvokes();
            Send("LateUpdate");
            FrameEnd?.Invoke();
            ApplyDestroys();
            Input.EndFrame();
            Time.frameCount++;
            ApplyPendingLoad();
        }

        static List<Component> LiveComponents() =>
            allObjects.Where(go => go.IsLive && go.activeInHierarchy).SelectMany(go => go.components).Where(c => c.awoken && c.IsEnabled).ToList();

        static void RunStarts()
        {
            foreach (var c in LiveComponents().Where(c => !c.started))
            {
                if (c.started || !c.owner.activeInHierarchy)
                    continue;
                c.started = true;
                Send(c, "Start");
            }
        }

        static void Send(string message)
        {
            foreach (var c in LiveComponents())
            {
                if (c.started && !c.destroyed && c.owner.activeInHierarchy && c.IsEnabled)
                    Send(c, message);
            }
        }

        /// <summary>Calls the message by name on one component; an exception is logged and the frame goes on.</summary>
        internal static void Send(Component c, string message, object arg = null)
        {
            var type = c.GetType();
            if (!methods.TryGetValue((type, message), out var m))
            {
                for (var t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
                methods[(type, message)] = m;
            }
            if (m == null)
                return;
            Call(() => m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToList())
            {
                if (c.awoken && c.IsEnabled && go.activeInHierarchy)
                    Send(c, message, arg);
            }
        }

        internal static bool Call(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return false;
            }
        }

        internal static void Register(GameObject go, SceneData scene)
        {
            go.order = ++order;
            go.sceneData = scene;
            allObjects.Add(go);
            foreach (var child in go.transform.children)
                Register(child.gameObject, scene);
        }

        internal static void SetScene(GameObject go, SceneData scene)
        {
            go.sceneData = scene;
            go.isAsset = scene == null;
            foreach (var child in go.transform.children)
                SetScene(child.gameObject, scene);
        }

        internal static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c.IsEnabled && !c.enabledCalled && !c.destroyed && c.owner.activeInHierarchy)
            {
                c.enabledCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Deactivate(Component c)
        {
            if (!c.enabledCalled)
                return;
            c.enabledCalled = false;
            Send(c, "OnDisable");
        }

        /// <summary>Awake and OnEnable for the active objects of a hierarchy, unless a scene is being built.</summary>
        internal static void ActivateTree(GameObject go)
        {
            if (building || !go.IsLive || !go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToList())
                Activate(c);
            foreach (var child in go.transform.children.ToList())
                ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToList())
                Deactivate(c);
            foreach (var child in go.transform.children.ToList())
                DeactivateTree(child.gameObject);
            coroutines.Where(r => r.owner.owner == go).ToList().ForEach(r => r.done = true);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            if (!Call(() => co.done |= !co.routine.MoveNext()))
                co.done = true;
            if (co.done)
                return;
            co.resumeFrame = Time.frameCount + 1;
            // Any yielded value other than WaitForSeconds waits just one frame here, whereas Unity
            // also honours nested coroutines, WaitUntil, WaitForFixedUpdate and end-of-frame
            // waits.
            co.resumeTime = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !co.owner || !co.owner.owner.activeInHierarchy)
                    co.done = true;
                else if (Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime - 1e-5f)
                    Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var call in invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(call);
                var m = call.owner ? call.owner.GetType().GetMethod(call.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                if (m != null)
                    Call(() => m.Invoke(call.owner, null));
            }
        }

        static void ApplyDestroys()
        {
            foreach (var obj in pendingDestroys.ToList())
            {
                if (obj is GameObject go)
                    DestroyTree(go, true);
                else if (obj is Component c && !c.destroyed)
                {
                    Deactivate(c);
                    c.destroyed = true;
                    c.owner.components.Remove(c);
                }
                else
                    obj.destroyed = true;
            }
            pendingDestroys.Clear();
            allObjects.RemoveAll(go => go.destroyed);
        }

        static void DestroyTree(GameObject go, bool detach)
        {
            if (go.destroyed)
                return;
            if (go.IsLive)
                DeactivateTree(go);
            foreach (var child in go.transform.children.ToList())
                DestroyTree(child.gameObject, false);
            foreach (var c in go.components)
                c.destroyed = true;
            go.destroyed = true;
            if (detach)
                go.transform.SetParentRaw(null);
        }

        static void Unload(SceneData scene)
        {
            foreach (var go in allObjects.Where(o => o.sceneData == scene && o.transform.parent == null).ToList())
                DestroyTree(go, false);
            scene.loaded = false;
            scenes.Remove(scene);
            allObjects.RemoveAll(go => go.destroyed);
        }

        internal static SceneData CreateScene(string name)
        {
            var scene = new SceneData { name = name, handle = ++sceneHandles };
            scenes.Add(scene);
            return scene;
        }

        /// <summary>Unloads every scene, builds the requested one, then wakes its active objects in creation order.</summary>
        static void ApplyPendingLoad()
        {
            if (pendingLoad == null)
                return;
            string name = pendingLoad;
            pendingLoad = null;
            foreach (var s in scenes.ToList())
                Unload(s);
            coroutines.Clear();
            invokes.Clear();
            activeScene = CreateScene(name);
            building = true;
            try
            {
                builders[name]();
            }
            finally
            {
                building = false;
            }
            foreach (var go in allObjects.Where(o => o.sceneData == activeScene).ToList())
            {
                if (go.IsLive && go.activeInHierarchy)
                    go.components.ToList().ForEach(Activate);
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; internal set; } = EngineHost.FrameTime;
        /// <summary>
        /// This class has no time scale, so unscaled frame time is always the fixed frame length,
        /// unlike Unity, where Time.timeScale changes deltaTime but not unscaledDeltaTime.
        /// </summary>
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }

        internal static void BeginFrame() => time += EngineHost.FrameTime;

        internal static void Reset()
        {
            time = fixedTime = 0;
            frameCount = 0;
            deltaTime = EngineHost.FrameTime;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
        /// <summary>
        /// Only the exception's type name and message are printed, with no stack trace, unlike
        /// Unity's console.
        /// </summary>
        public static void LogException(Exception e) => Console.WriteLine($"[exception] {e.GetType().Name}: {e.Message}");
        /// <summary>
        /// These draw calls do nothing here, while Unity draws the lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Screen
    {
        /// <summary>
        /// The width is fixed at 1080, whereas Unity reports the actual screen's width in pixels.
        /// </summary>
        public static int width => 1080;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        /// <summary>
        /// Only the phase is filled in, while Unity's Touch also carries position, delta, finger id
        /// and more.
        /// </summary>
        public TouchPhase phase;
    }

    /// <summary>One pointer stands for the finger: mouse button 0 and touch 0 both follow it.</summary>
    public static class Input
    {
        static Vector2 pointer;
        internal static Vector2 pressPosition;
        static bool held;
        static bool pressed, released, moved;

        public static Vector3 mousePosition => pointer;
        /// <summary>
        /// Only button 0 is tracked, so any other mouse button always reads as up here, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;
        public static bool GetMouseButtonUp(int button) => button == 0 && released;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static int touchCount => held || released ? 1 : 0;

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
                throw new ArgumentException("Index out of bounds.");
            var phase = pressed ? TouchPhase.Began : released ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
            return new Touch { phase = phase };
        }

        internal static void Press(Vector2 p)
        {
            pointer = pressPosition = p;
            held = pressed = true;
        }

        internal static void MoveTo(Vector2 p)
        {
            moved |= p != pointer;
            pointer = p;
        }

        internal static void Release()
        {
            held = false;
            released = true;
        }

        internal static void EndFrame() => pressed = released = moved = false;

        internal static void Reset()
        {
            EndFrame();
            held = false;
            pointer = pressPosition = Vector2.zero;
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>The phone: a vibration prints a line.</summary>
    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("[vibrate] default");
    }
}
