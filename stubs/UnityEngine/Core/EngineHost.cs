// Stand-in for UnityEngine (engine): the host side — scenes, assets, the frame loop, lifecycle, coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the simulated engine for tests. Scenes are registered builders: LoadScene destroys
    /// the root objects not kept on load, then runs the builder between BeginBuild and EndBuild.
    /// While that counter is above zero IsLive is false, so Awake and OnEnable are held back until
    /// EndBuild refreshes the roots. Refresh compares each behaviour's enabled and live state with
    /// its _onEnableCalled flag to choose OnEnable or OnDisable. RunFrame advances Time and Input,
    /// then runs Start for enabled unstarted behaviours, catch-up FixedUpdates, Update, a step for
    /// each coroutine no longer waiting, due invokes, LateUpdate, OnGUI, due destroys, and last any
    /// scene load queued by ScheduleLoad. Engine messages are found by reflection and cached by
    /// type, name and arity; Reset clears all of this and raises Resetting.
    /// </summary>
    public static class EngineHost
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<(Object Target, double Time)> _destroys = new List<(Object, double)>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> _methods = new Dictionary<(Type, string, bool), MethodInfo>();
        internal static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        private static string _pendingScene;
        private static AsyncOperation _pendingOperation;
        private static int _building;

        public static float FrameTime { get; set; } = 0.02f;
        public static string ActiveScene { get; private set; } = "";
        public static bool QuitRequested { get; set; }
        public static string LastOpenedUrl { get; set; }
        // The sounds started, in order, since the host last cleared the list.
        public static readonly List<AudioSource> SoundsPlayed = new List<AudioSource>();

        // Runs on Reset so other stand-ins (PlayerPrefs) can drop what they keep in memory.
        public static event Action Resetting;

        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        public static void RegisterAsset(string path, Object asset)
        {
            _assets[path] = asset;
        }

        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name) { _isAsset = true };
        }

        public static void PressKey(KeyCode key)
        {
            Input._pressed.Add(key);
        }

        // Destroys the scene's objects (DontDestroyOnLoad ones stay) and runs the registered builder.
        public static void LoadScene(string name)
        {
            if (!_scenes.TryGetValue(name, out Action build))
            {
                throw new ArgumentException($"Scene '{name}' is not registered.");
            }
            foreach (GameObject go in SceneObjects().Where(o => o.transform._parent == null && !o._keepOnLoad).ToArray())
            {
                DestroyNow(go);
            }
            _destroys.RemoveAll(d => Object.IsNull(d.Target));
            ActiveScene = name;
            Time._levelLoadTime = Time._time;
            BeginBuild();
            try
            {
                build();
            }
            finally
            {
                EndBuild(null);
            }
        }

        public static void RunFrame()
        {
            Time.frameCount++;
            Input._down.Clear();
            Input._down.UnionWith(Input._pressed);
            Input._pressed.Clear();
            Time.deltaTime = FrameTime * Time.timeScale;
            Time._time += Time.deltaTime;
            // Real time is simulated here: it grows by FrameTime each frame whatever timeScale is,
            // unlike Unity, where it follows the wall clock.
            Time._realtime += FrameTime;
            MonoBehaviour[] behaviours = _behaviours.ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour._started && behaviour._onEnableCalled)
                {
                    behaviour._started = true;
                    if (Call(behaviour, "Start", null) is IEnumerator routine)
                    {
                        StartCoroutine(behaviour, routine);
                    }
                }
            }
            while (Time._fixedTime + Time.fixedDeltaTime <= Time._time + 1e-5)
            {
                Time._fixedTime += Time.fixedDeltaTime;
                CallAll(behaviours, "FixedUpdate");
            }
            CallAll(behaviours, "Update");
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.Finished || !coroutine.Owner || !coroutine.Owner.gameObject.activeInHierarchy)
                {
                    coroutine.Finished = true;
                }
                else if (coroutine.SteppedFrame != Time.frameCount && !IsWaiting(coroutine))
                {
                    Step(coroutine);
                }
            }
            _coroutines.RemoveAll(c => c.Finished);
            foreach (Invocation invocation in _invokes.ToArray())
            {
                if (!invocation.Owner)
                {
                    _invokes.Remove(invocation);
                }
                else if (Time._time >= invocation.Time - 1e-5)
                {
                    if (invocation.Rate > 0f)
                    {
                        invocation.Time += invocation.Rate;
                    }
                    else
                    {
                        _invokes.Remove(invocation);
                    }
                    Call(invocation.Owner, invocation.Method, null);
                }
            }
            CallAll(behaviours, "LateUpdate");
            CallAll(behaviours, "OnGUI");
            foreach ((Object Target, double Time) destroy in _destroys.ToArray())
            {
                if (destroy.Time <= Time._time + 1e-5)
                {
                    _destroys.Remove(destroy);
                    DestroyNow(destroy.Target);
                }
            }
            Input._down.Clear();
            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                AsyncOperation operation = _pendingOperation;
                _pendingScene = null;
                LoadScene(scene);
                operation.isDone = true;
            }
        }

        // Runs frames until that much game time passed (real time while timeScale is 0).
        public static void RunFor(float seconds)
        {
            double elapsed = 0;
            while (elapsed < seconds - 1e-5)
            {
                elapsed += Time.timeScale > 0f ? FrameTime * Time.timeScale : FrameTime;
                RunFrame();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in _objects.Where(o => o.transform._parent == null).ToArray())
            {
                DestroyNow(go);
            }
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _scenes.Clear();
            _assets.Clear();
            _pendingScene = null;
            _building = 0;
            ActiveScene = "";
            QuitRequested = false;
            LastOpenedUrl = null;
            SoundsPlayed.Clear();
            Time._time = Time._fixedTime = Time._realtime = Time._levelLoadTime = 0;
            Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input._pressed.Clear();
            Input._down.Clear();
            Input.mousePosition = Vector3.zero;
            Input.touchCount = 0;
            Input.deviceOrientation = DeviceOrientation.Unknown;
            Random.Reset();
            Resetting?.Invoke();
        }

        internal static IEnumerable<GameObject> SceneObjects() => _objects.Where(o => !o._isDestroyed && !o.transform.root.gameObject._isAsset);

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static AsyncOperation ScheduleLoad(string name)
        {
            _pendingScene = name;
            _pendingOperation = new AsyncOperation();
            return _pendingOperation;
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            if (!Object.IsNull(target))
            {
                _destroys.Add((target, Time._time + delay));
            }
        }

        // While a scene or a copy is being built, Awake/OnEnable wait until it is complete.
        internal static void BeginBuild()
        {
            _building++;
        }

        internal static void EndBuild(GameObject root)
        {
            _building--;
            foreach (GameObject go in root != null ? new[] { root } : SceneObjects().Where(o => o.transform._parent == null).ToArray())
            {
                Refresh(go);
            }
        }

        private static bool IsLive(GameObject go) =>
            _building == 0 && !go._isDestroyed && go.activeInHierarchy && !go.transform.root.gameObject._isAsset;

        // Brings the lifecycle of the object's behaviours (and its children's) in line with its state.
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (only != null)
            {
                if (only is MonoBehaviour added)
                {
                    Refresh(added);
                }
                return;
            }
            foreach (MonoBehaviour behaviour in go._components.OfType<MonoBehaviour>().ToArray())
            {
                Refresh(behaviour);
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Refresh(MonoBehaviour behaviour)
        {
            if (behaviour._isDestroyed)
            {
                return;
            }
            if (!behaviour._registered)
            {
                behaviour._registered = true;
                _behaviours.Add(behaviour);
            }
            if (!behaviour._awoken && IsLive(behaviour.gameObject))
            {
                behaviour._awoken = true;
                Call(behaviour, "Awake", null);
            }
            bool enable = behaviour.enabled && behaviour._awoken && !behaviour._isDestroyed && IsLive(behaviour.gameObject);
            if (enable != behaviour._onEnableCalled)
            {
                behaviour._onEnableCalled = enable;
                Call(behaviour, enable ? "OnEnable" : "OnDisable", null);
            }
        }

        internal static void DestroyNow(Object target)
        {
            // Destroying a Transform is silently ignored here, whereas Unity logs an error for it.
            if (Object.IsNull(target) || target is Transform)
            {
                return;
            }
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform._children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component component in go._components.ToArray())
                {
                    DestroyNow(component);
                }
                go._isDestroyed = true;
                go.transform._isDestroyed = true;
                go.transform._parent?._children.Remove(go.transform);
                _objects.Remove(go);
                return;
            }
            if (target is MonoBehaviour behaviour)
            {
                if (behaviour._onEnableCalled)
                {
                    behaviour._onEnableCalled = false;
                    Call(behaviour, "OnDisable", null);
                }
                if (behaviour._awoken)
                {
                    Call(behaviour, "OnDestroy", null);
                }
                _behaviours.Remove(behaviour);
            }
            if (target is Component component2)
            {
                component2.gameObject._components.Remove(component2);
            }
            target._isDestroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { Owner = owner, Routine = routine };
            coroutine.Stack.Push(routine);
            _coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine coroutine in _coroutines.Where(c => match(c)))
            {
                coroutine.Finished = true;
            }
        }

        private static bool IsWaiting(Coroutine coroutine)
        {
            switch (coroutine.Waiting)
            {
                case WaitForSeconds _:
                    return Time._time < coroutine.WaitUntil - 1e-5;
                case AsyncOperation operation:
                    return !operation.isDone;
                case Coroutine other:
                    return !other.Finished;
                // A yielded WaitForFixedUpdate is treated like null or any other value and resumes
                // in the next frame's coroutine pass, after Update; in Unity it resumes after the
                // next FixedUpdate.
                default:
                    return false;
            }
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested until it ends.
        private static void Step(Coroutine coroutine)
        {
            coroutine.SteppedFrame = Time.frameCount;
            while (!coroutine.Finished)
            {
                IEnumerator top = coroutine.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    coroutine.Finished = true;
                    return;
                }
                if (!moved)
                {
                    coroutine.Stack.Pop();
                    coroutine.Finished = coroutine.Stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.Stack.Push(nested);
                    continue;
                }
                coroutine.Waiting = top.Current;
                if (top.Current is WaitForSeconds wait)
                {
                    coroutine.WaitUntil = Time._time + wait.Seconds;
                }
                return;
            }
        }

        private sealed class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Rate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            _invokes.Add(new Invocation { Owner = owner, Method = method, Time = Time._time + time, Rate = rate });
        }

        private static void CallAll(MonoBehaviour[] behaviours, string method)
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour._started && behaviour._onEnableCalled)
                {
                    Call(behaviour, method, null);
                }
            }
        }

        internal static void CallMessage(MonoBehaviour behaviour, string method, object value)
        {
            MethodInfo info = Find(behaviour.GetType(), method, true);
            if (info != null)
            {
                Invoke(behaviour, info, info.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        // Calls the parameterless method of that name (private ones and base classes' too) if it exists.
        private static object Call(MonoBehaviour behaviour, string method, object[] args)
        {
            MethodInfo info = Find(behaviour.GetType(), method, false);
            return info == null ? null : Invoke(behaviour, info, args);
        }

        private static object Invoke(MonoBehaviour behaviour, MethodInfo info, object[] args)
        {
            try
            {
                return info.Invoke(behaviour, args);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
                return null;
            }
        }

        private static MethodInfo Find(Type type, string name, bool oneArgument)
        {
            if (!_methods.TryGetValue((type, name, oneArgument), out MethodInfo info))
            {
                for (Type t = type; info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && !m.IsGenericMethod).ToArray();
                    info = methods.FirstOrDefault(m => m.GetParameters().Length == 0)
                        ?? (oneArgument ? methods.FirstOrDefault(m => m.GetParameters().Length == 1) : null);
                }
                _methods[(type, name, oneArgument)] = info;
            }
            return info;
        }
    }
}
