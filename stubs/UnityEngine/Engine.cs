// Stand-in for the Unity engine's player loop, scene loading, time, input and application:
// scenes are built in code by the functions that the caller registers, and the caller (the
// example or a test) runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 0.02f;

        internal record Invocation(MonoBehaviour Owner, MethodInfo Method, float Due);

        internal class Routine
        {
            public IEnumerator Body;
            public int Frame;
            public float ResumeAt;
        }

        private static (string name, Action build)[] scenes = Array.Empty<(string, Action)>();
        private static AsyncOperation loading;
        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Invocation> Invokes = new List<Invocation>();
        internal static List<Routine> Routines = new List<Routine>();
        internal static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static Scene ActiveScene;

        public static bool HasQuit { get; internal set; }
        public static IReadOnlyList<GameObject> SceneObjects { get { return Objects; } }

        // The build index of a scene is its place in this list.
        public static void Register(params (string name, Action build)[] list)
        {
            scenes = list;
        }

        // The old scene's objects, Invokes and coroutines end; the new one is built, then every
        // behaviour gets Awake, then Start.
        public static void LoadScene(int buildIndex)
        {
            Objects.ForEach(gameObject => gameObject.destroyed = true);
            Objects = new List<GameObject>();
            Invokes.Clear();
            Routines.Clear();
            loading = null;
            ActiveScene = new Scene(scenes[buildIndex].name, buildIndex);
            scenes[buildIndex].build();
            List<MonoBehaviour> behaviours = Behaviours();
            // Every behaviour of the new scene gets Awake and Start here, inactive or disabled
            // ones too. Unity, by contrast, calls Awake only once an object is active, and Start
            // only once the behaviour is also enabled.
            behaviours.ForEach(behaviour => Call(behaviour, "Awake"));
            behaviours.ForEach(behaviour => Call(behaviour, "Start"));
        }

        internal static AsyncOperation LoadAsync(int buildIndex)
        {
            loading = new AsyncOperation { BuildIndex = buildIndex };
            return loading;
        }

        internal static int IndexOf(string sceneName)
        {
            return Array.FindIndex(scenes, scene => scene.name == sceneName);
        }

        public static void Frame(params KeyCode[] keys)
        {
            if (loading != null)
            {
                if (loading.allowSceneActivation)
                {
                    AsyncOperation done = loading;
                    LoadScene(done.BuildIndex);
                    done.progress = 1f;
                    done.isDone = true;
                }
                else
                {
                    // While activation is held back, progress climbs a fixed 0.3 per frame and
                    // stops at 0.9. Once activation is allowed, the whole scene loads in the next
                    // frame.
                    loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
                }
            }
            Time.frameCount++;
            // Each frame lasts a fixed 0.02 seconds scaled by timeScale. In Unity, deltaTime is
            // the measured frame time.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            KeysDown = new HashSet<KeyCode>(keys);
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && !behaviour.gameObject.destroyed)
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Invocation due in Invokes.Where(invoke => invoke.Due <= Time.time).OrderBy(invoke => invoke.Due).ToList())
            {
                Invokes.Remove(due);
                due.Method.Invoke(due.Owner, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            foreach (Routine routine in Routines.ToList())
            {
                bool ready = routine.Body.Current switch
                {
                    WaitForSeconds => Time.time >= routine.ResumeAt,
                    AsyncOperation operation => operation.isDone,
                    _ => true
                };
                if (ready && routine.Frame != Time.frameCount && Routines.Contains(routine) && !Step(routine))
                {
                    Routines.Remove(routine);
                }
            }
            KeysDown.Clear();
        }

        public static void Run(float seconds)
        {
            for (float passed = 0f; passed < seconds - 0.0001f; passed += FrameStep)
            {
                Frame();
            }
        }

        // A coroutine runs up to its first yield at once, and on in later frames.
        internal static Coroutine StartCoroutine(IEnumerator body)
        {
            Routine routine = new Routine { Body = body, Frame = Time.frameCount };
            if (Step(routine))
            {
                Routines.Add(routine);
            }
            return new Coroutine();
        }

        private static bool Step(Routine routine)
        {
            if (!routine.Body.MoveNext())
            {
                return false;
            }
            if (routine.Body.Current is WaitForSeconds wait)
            {
                routine.ResumeAt = Time.time + wait.Seconds;
            }
            return true;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Objects.SelectMany(gameObject => gameObject.Components).OfType<MonoBehaviour>().ToList();
        }

        // The parameterless method of that name, private or not, found by name as Unity does.
        internal static MethodInfo Method(MonoBehaviour behaviour, string methodName)
        {
            return behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        }

        private static void Call(MonoBehaviour behaviour, string methodName)
        {
            Method(behaviour, methodName)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static int frameCount;
        public static float deltaTime;
        public static float time;
    }

    /// <summary>
    /// Only Space, Escape and T are defined here; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode
    {
        Space = 32,
        Escape = 27,
        T = 116
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeysDown.Contains(key);
        }
    }

    public class AsyncOperation
    {
        internal int BuildIndex;
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class Coroutine
    {
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.HasQuit = true;
        }

        /// <summary>
        /// Only logs the URL; Unity would open it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Open URL: " + url);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return SceneManager.LoadSceneAsync(name);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Does nothing and returns nothing; Unity's version returns an AsyncOperation for the
        /// unloading.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return Engine.ActiveScene;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadAsync(Engine.IndexOf(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.LoadAsync(sceneBuildIndex);
        }
    }
}
