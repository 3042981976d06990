// Stand-in for Unity's player loop (not the real engine): the host and the tests step frames here. Each frame
// advances Time, loads a requested scene, runs Start, Update, coroutines, Invoke, trigger messages, LateUpdate,
// end-of-frame coroutines and the destroys due. Lifecycle messages are found by name, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object target, float at)> pendingDestroys = new List<(Object, float)>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        private static readonly HashSet<GameObject> deferred = new HashSet<GameObject>();
        private static int deferDepth;

        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, and so does the stand-in.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        private sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public float at;
            public float repeat;
        }

        /// <summary>
        /// Advances one frame by the given real time in seconds. The frame runs as a task on the frame loop's own
        /// scheduler, so a script's ContinueWith lands back on the frame loop at the next frame rather than on a
        /// worker thread, and the runs stay deterministic.
        /// </summary>
        public static void Step(float deltaTime)
        {
            var frame = new Task(() => RunFrame(deltaTime));
            frame.RunSynchronously(FrameScheduler.Instance);
            frame.GetAwaiter().GetResult();
        }

        private static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);
            FrameScheduler.Instance.RunQueued();
            SceneManagement.SceneManager.LoadPendingScene();

            List<Component> live = LiveComponents();
            foreach (Component c in live)
            {
                if (c.destroyed || !c.running || c.started) continue;
                c.started = true;
                object result = Call(c, "Start");
                if (result is IEnumerator routine && c is MonoBehaviour mb && !c.destroyed)
                    mb.StartCoroutine(routine);
            }
            foreach (Component c in live)
                if (!c.destroyed && c.running && c.started) Call(c, "FixedUpdate");
            foreach (Component c in live)
                if (!c.destroyed && c.running && c.started) Call(c, "Update");

            RunCoroutines(false);
            RunInvokes();
            Physics.ProcessTriggers();

            foreach (Component c in live)
                if (!c.destroyed && c.running && c.started) Call(c, "LateUpdate");

            RunCoroutines(true);
            RunDestroys();
        }

        /// <summary>Steps frames of the given length until the time has passed.</summary>
        public static void Run(float seconds, float frame = 1f / 30f)
        {
            for (float t = 0; t < seconds; t += frame) Step(frame);
        }

        /// <summary>Clears everything: objects, coroutines, resources, scenes, in-memory prefs and time.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                foreach (Component c in go.ComponentList) c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            deferred.Clear();
            deferDepth = 0;
            Exceptions.Clear();
            FrameScheduler.Instance.Clear();
            Resources.Clear();
            PlayerPrefs.ResetMemory();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Application.Reset();
            ResetStandIns();
        }

        /// <summary>
        /// The plug-ins' stand-ins keep static state, as the real ones do; a reset clears it too, but for the
        /// store's, which outlives the app as a real store's does.
        /// </summary>
        private static void ResetStandIns()
        {
            I2.Loc.LocalizationManager.Clear();
            Firebase.Analytics.FirebaseAnalytics.LoggedEvents.Clear();
            Firebase.Messaging.FirebaseMessaging.Reset();
            Advertisements.Advertisements.Reset();
            VoxelBusters.NativePlugins.NPBinding.Reset();
            Facebook.Unity.FB.Reset();
        }

        /// <summary>
        /// Builds objects as a scene holds them: the lifecycle calls (Awake, OnEnable) of everything made or
        /// changed inside run only once the whole build is done, so references set after AddComponent are there.
        /// </summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                List<GameObject> due = deferred.Where(g => !g.destroyed).ToList();
                deferred.Clear();
                foreach (GameObject go in due.Where(g => g.transform.parent == null || !due.Contains(g.transform.parent.gameObject)))
                    go.RefreshLifecycle();
            }
        }

        /// <summary>A prefab asset: kept outside the scene, it runs no script until it is instantiated.</summary>
        public static GameObject CreateAsset(string name) => new GameObject(name, true);

        /// <summary>Sends OnApplicationPause to every running script, as the player does when the app is paused.</summary>
        public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Sends OnApplicationFocus to every running script.</summary>
        public static void SendApplicationFocus(bool focused) => Broadcast("OnApplicationFocus", focused);

        internal static void Broadcast(string message, object arg)
        {
            foreach (Component c in LiveComponents())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = FindMethod(c.GetType(), message, arg);
                if (m != null) Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }

        /// <summary>Runs tasks queued from a frame at the start of the next one, on the frame loop's thread.</summary>
        private sealed class FrameScheduler : TaskScheduler
        {
            public static readonly FrameScheduler Instance = new FrameScheduler();
            private readonly List<Task> queued = new List<Task>();

            protected override void QueueTask(Task task)
            {
                lock (queued) queued.Add(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) => TryExecuteTask(task);

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                lock (queued) return queued.ToList();
            }

            public void RunQueued()
            {
                List<Task> due;
                lock (queued)
                {
                    due = queued.ToList();
                    queued.Clear();
                }
                foreach (Task task in due) TryExecuteTask(task);
            }

            public void Clear()
            {
                lock (queued) queued.Clear();
            }
        }

        #region Registry

        internal static bool Deferring => deferDepth > 0;

        internal static void Defer(GameObject go) => deferred.Add(go);

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Unregister(IEnumerable<GameObject> gos)
        {
            foreach (GameObject go in gos) objects.Remove(go);
        }

        /// <summary>The GameObjects of the loaded scenes (prefab assets left out).</summary>
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.InAsset).ToList();

        /// <summary>Every GameObject, prefab assets included.</summary>
        internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();

        private static List<Component> LiveComponents()
        {
            var list = new List<Component>();
            foreach (GameObject go in objects.ToList())
                if (!go.destroyed && go.IsLive)
                    list.AddRange(go.ComponentList.Where(c => c.running));
            return list;
        }

        internal static void ScheduleDestroy(Object target, float delay) => pendingDestroys.Add((target, Time.time + delay));

        private static void RunDestroys()
        {
            foreach (var entry in pendingDestroys.ToList())
            {
                if (entry.at > Time.time) continue;
                pendingDestroys.Remove(entry);
                if (entry.target) entry.target.DestroyNow();
            }
        }

        #endregion

        #region Coroutines and Invoke

        internal static void AddCoroutine(Coroutine co) => coroutines.Add(co);

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.Done) continue;
                if (co.Ready(endOfFrame)) co.Advance();
            }
            coroutines.RemoveAll(c => c.Done);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat) =>
            invokes.Add(new InvokeEntry { target = target, method = method, at = Time.time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            invokes.Any(i => i.target == target && (method == null || i.method == method));

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToList())
            {
                if (!entry.target)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.at > Time.time || !entry.target.gameObject.IsLive) continue;
                if (entry.repeat > 0) entry.at += entry.repeat;
                else invokes.Remove(entry);
                MethodInfo m = FindMethod(entry.target.GetType(), entry.method, null);
                if (m != null) Invoke(entry.target, m, null);
                else Debug.LogError("Trying to Invoke method: " + entry.method + " couldn't be called.");
            }
        }

        #endregion

        #region Calling scripts

        /// <summary>Calls a parameterless message method by name if the script has one.</summary>
        internal static object Call(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name, null, true);
            return m == null ? null : Invoke(c, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        /// <summary>
        /// A method by name on the type or its bases, private ones too: one whose single parameter takes the argument,
        /// else one without parameters (a message sent with an argument may reach a method without one), else, when
        /// the argument is null, one taking a reference.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, object arg) => FindMethod(type, name, arg, false);

        private static MethodInfo FindMethod(Type type, string name, object arg, bool noArgsOnly)
        {
            var key = (type, name, noArgsOnly ? typeof(void) : arg?.GetType());
            if (methods.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo exact = null, noArgs = null, takesNull = null;
            for (Type t = type; t != null && exact == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) noArgs ??= m;
                    else if (ps.Length == 1 && !noArgsOnly)
                    {
                        if (arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) exact ??= m;
                        else if (arg == null && !ps[0].ParameterType.IsValueType) takesNull ??= m;
                    }
                }
            }
            MethodInfo found = exact ?? noArgs ?? takesNull;
            methods[key] = found;
            return found;
        }

        #endregion
    }
}
