// Stand-in for Unity's player loop and the host's side of the engine (UnityEngine): scenes built by
// builders that the host registers, lifecycle calls by reflection, the 20 ms-a-frame clock, the waits
// of UniTask, keys held by the host, and Debug / SceneManager. Everything runs on the thread that
// calls Frame().
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, System.Action> builders = new Dictionary<string, System.Action>();
        static readonly List<(Func<bool> ready, bool fixedTiming, TaskCompletionSource tcs)> waits = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static readonly FrameContext context = new FrameContext();
        static string nextScene;
        static Exception failure;

        // エンジンの時計(ミリ秒)
        public static long time { get; private set; }

        public static void RegisterScene(string name, System.Action builder) => builders[name] = builder;
        internal static void LoadScene(string name) => nextScene = name;

        /// <summary>1フレーム: Start、FixedUpdate、その待ち、入力、Update、その他の待ち、シーン切り替え</summary>
        public static void Frame()
        {
            //フレームを回すスレッドの継続はすべてフレームの中で動く
            SynchronizationContext.SetSynchronizationContext(context);
            time += 20;
            var components = roots.ToArray().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).ToArray();
            foreach (var component in components)
            {
                if (!Live(component) || component.started) continue;
                component.started = true;
                Call(component, "Start");
            }
            // Once per frame here; Unity runs FixedUpdate zero or more times per frame to keep its
            // fixed timestep.
            Run(components, "FixedUpdate");
            Resume(true);
            EventSystem.current.Process();
            context.Drain();
            Run(components, "Update");
            Resume(false);
            if (nextScene is not null) BuildScene();
            Input.held.Clear();
        }

        static bool Live(MonoBehaviour component) => component && component.enabled && component.gameObject.activeInHierarchy;

        static void Run(MonoBehaviour[] components, string method)
        {
            foreach (var component in components)
                if (Live(component) && component.started) Call(component, method);
        }

        static void BuildScene()
        {
            //古いシーンのオブジェクトと、その待ちを捨てる
            foreach (var root in roots.ToArray()) Object.Destroy(root);
            waits.Clear();
            EventSystem.current = new EventSystem();
            var name = nextScene;
            nextScene = null;
            builders[name]();
            foreach (var component in roots.ToArray().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>())) Awake(component);
            context.Drain();
        }

        /// <summary>
        /// Called on every component of a newly built scene, even disabled ones or ones on inactive
        /// objects; Unity skips Awake on inactive objects and OnEnable on disabled components.
        /// </summary>
        internal static void Awake(MonoBehaviour component)
        {
            Call(component, "Awake");
            Call(component, "OnEnable");
        }

        internal static void Call(object target, string method)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
                methods[key] = info = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (info is null) return;
            // An exception here leaves Frame() and skips the remaining components; Unity would log
            // it and carry on with the frame.
            try { info.Invoke(target, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            context.Drain();
        }

        internal static Cysharp.Threading.Tasks.UniTask Wait(Func<bool> ready, bool fixedTiming, bool checkNow)
        {
            if (checkNow && ready()) return default;
            var tcs = new TaskCompletionSource();
            waits.Add((ready, fixedTiming, tcs));
            return new Cysharp.Threading.Tasks.UniTask(tcs.Task);
        }

        static void Resume(bool fixedTiming)
        {
            foreach (var wait in waits.Where(w => w.fixedTiming == fixedTiming).ToArray())
            {
                if (!wait.ready()) continue;
                waits.Remove(wait);
                wait.tcs.SetResult();
                context.Drain();
            }
            if (failure is null) return;
            var e = failure;
            failure = null;
            ExceptionDispatchInfo.Capture(e).Throw();
        }

        // 非同期処理の中の例外は、握りつぶさずにフレームから投げ直す
        internal static void Fail(Exception e) => failure ??= e;

        // async void の継続と例外をフレームのスレッドで実行する
        class FrameContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback callback, object state)> posted = new();
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);

            public void Drain()
            {
                while (posted.Count > 0)
                {
                    var (callback, state) = posted.Dequeue();
                    callback(state);
                }
            }
        }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        // ホストがキーを次の1フレームだけ押す
        public static void Press(KeyCode key) => held.Add(key);

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKey(key);
        /// <summary>
        /// Always 0 and false in this stub; Unity reads axes and buttons from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => 0;
        public static bool GetButton(string buttonName) => false;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to the console only; Unity sends the message to its own log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // フレームの終わりに読み込む
        public static void LoadScene(string sceneName) => PlayerLoop.LoadScene(sceneName);
    }
}
