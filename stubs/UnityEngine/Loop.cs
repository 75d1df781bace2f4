// Stand-in for the Unity engine: the frame loop, coroutines, time and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    /// <summary>Runs the engine's frames for the host program: input, Start/Update, coroutines,
    /// invokes, OnGUI, then destroys, one frame each 1/60 s of game and real time.</summary>
    public static class EngineLoop
    {
        internal static bool loading;
        internal static bool inFrame;
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double nextFrameAt;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at, rate;
        }

        internal static void Report(Exception e)
        {
            Debug.LogException(e);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return GameObject.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(b => b.enabledValue && b.awoken).ToList();
        }

        public static void Frame()
        {
            inFrame = true;
            Time.frameCount++;
            Time.time = Time.frameCount * Time.deltaTime;
            Input.BeginFrame();
            EventSystems.PointerInput.Dispatch();
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    b.SendMessage("Start");
                }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) b.SendMessage("Update");
            StepCoroutines(false);
            foreach (Invocation i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.at > Time.time + 1e-4f) continue;
                if (i.rate < 0) invokes.Remove(i); else i.at += i.rate;
                if (i.owner.gameObject.activeInHierarchy) i.owner.SendMessage(i.method);
            }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && !b.destroyed && b.isActiveAndEnabled) b.SendMessage("OnGUI");
            StepCoroutines(true);
            DestroyPending();
            inFrame = false;
            if (SceneManagement.SceneManager.pending >= 0) SceneManagement.SceneManager.LoadScene(SceneManagement.SceneManager.pending);
            nextFrameAt = Math.Max(nextFrameAt + 1.0 / 60, clock.Elapsed.TotalSeconds - 0.1);
            double wait = nextFrameAt - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) continue;
                if (c.lastFrame == Time.frameCount) continue;
                if ((c.current is WaitForEndOfFrame) != endOfFrame) continue;
                if (c.current is WaitForSeconds && c.resumeAt > Time.time + 1e-4f) continue;
                if (c.current is AsyncOperation op && !op.isDone) continue;
                if (c.current is Coroutine other && !other.done) continue;
                c.Step();
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        internal static void DestroyPending()
        {
            foreach (Object o in pendingDestroy.ToList())
            {
                if (o is GameObject go) DestroyTree(go);
                else if (o is Component c && !c.destroyed)
                {
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
            }
            pendingDestroy.Clear();
        }

        internal static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components) DestroyComponent(c);
            go.destroyed = true;
            go.transform.parentValue?.children.Remove(go.transform);
            GameObject.Forget(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && !mb.destroyed)
            {
                if (mb.onEnabled) { mb.onEnabled = false; mb.SendMessage("OnDisable"); }
                if (mb.awoken) mb.SendMessage("OnDestroy");
                mb.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        /// <summary>Called by the scene builder's host: the scene is built with Awake held back, as
        /// when the engine loads a scene, then every active object wakes.</summary>
        internal static void Load(Action build)
        {
            foreach (GameObject go in GameObject.All().ToList())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) DestroyTree(go);
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (GameObject go in GameObject.SceneObjects().Where(g => g.transform.parent == null)) go.Refresh();
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        internal object current;
        internal bool done;
        internal float resumeAt;
        internal int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        internal void Step()
        {
            lastFrame = Time.frameCount;
            try
            {
                while (routines.Count > 0 && !done)
                {
                    if (!routines.Peek().MoveNext()) { routines.Pop(); continue; }
                    current = routines.Peek().Current;
                    if (current is IEnumerator nested) { routines.Push(nested); continue; }
                    if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                    return;
                }
            }
            catch (Exception e) { EngineLoop.Report(e); }
            done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    public static class Time
    {
        /// <summary>
        /// Every frame counts as exactly 1/60 s here, and time is the frame count times this step,
        /// while Unity's deltaTime measures the real length of the last frame.
        /// </summary>
        public const float deltaTimeValue = 1f / 60f;
        public static float deltaTime { get { return deltaTimeValue; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static int renderedFrameCount { get { return frameCount; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int active = -1;
        internal static int pending = -1;

        /// <summary>Registers the code that builds a scene, as the engine's build settings list
        /// its scene files.</summary>
        public static void Register(int buildIndex, Action builder) { builders[buildIndex] = builder; }

        public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }

        public static void LoadScene(int sceneBuildIndex)
        {
            // Outside a frame the scene is built at once, while Unity's LoadScene always finishes
            // its load in the next frame; inside a frame, the load waits here for the frame's end.
            if (EngineLoop.inFrame || EngineLoop.loading) { pending = sceneBuildIndex; return; }
            pending = -1;
            active = sceneBuildIndex;
            EngineLoop.Load(builders[sceneBuildIndex]);
        }
    }
}
