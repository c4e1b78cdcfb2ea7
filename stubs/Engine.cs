// Stand-in for the game engine: the frame loop, lifecycle messages, coroutines, deferred destruction,
// scene loading and quitting. RegisterScene, RunFrame and HasQuit are the host's calls.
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
        internal static readonly List<GameObject> Roots = new();
        internal static readonly List<MonoBehaviour> Behaviours = new();
        internal static readonly List<GameObject> ToDestroy = new();
        internal static bool Loading, QuitRequested;
        internal static int ActiveScene = -1, PendingScene = -1;

        private static readonly Dictionary<int, Action> builders = new();
        private static readonly Dictionary<(System.Type, string), MethodInfo> messages = new();
        private static List<Coroutine> nextFrame = new(), endOfFrame = new(), fixedUpdate = new();

        /// <summary>
        /// True once the game has quit: every object is destroyed until a scene is loaded again.
        /// </summary>
        public static bool HasQuit { get; private set; }

        /// <summary>
        /// The host hands in the code that builds a scene's objects; it runs when that build index loads.
        /// </summary>
        public static void RegisterScene(int buildIndex, Action build) => builders[buildIndex] = build;

        /// <summary>
        /// Only Start and Update are sent in this stub, while Unity also calls FixedUpdate and
        /// LateUpdate on scripts that declare them.
        /// </summary>
        public static void RunFrame()
        {
            if (PendingScene >= 0)
                Load();

            Resume(ref fixedUpdate);

            foreach (MonoBehaviour behaviour in Behaviours.ToList())
                if (behaviour.enabledNow && !behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }

            foreach (MonoBehaviour behaviour in Behaviours.ToList())
                if (behaviour.enabledNow && behaviour.started && !behaviour.destroyed)
                    Send(behaviour, "Update");

            Resume(ref nextFrame);
            FlushDestroyed();
            Resume(ref endOfFrame);
            FlushDestroyed();

            if (QuitRequested)
                Quit();
        }

        private static void Load()
        {
            ActiveScene = PendingScene;
            PendingScene = -1;
            HasQuit = false;

            foreach (GameObject root in Roots.ToList())
                if (!root.dontDestroyOnLoad)
                    DestroyNow(root);

            Loading = true;
            try
            {
                // A build index with no registered builder throws here at the next frame, after
                // the old scene's objects are already destroyed, whereas Unity logs an error that
                // the scene is not in the build settings and loads nothing.
                builders[ActiveScene]();
            }
            finally
            {
                Loading = false;
            }

            foreach (GameObject root in Roots.ToList())
                Activate(root);
        }

        private static void Quit()
        {
            QuitRequested = false;
            foreach (MonoBehaviour behaviour in Behaviours.ToList())
                if (behaviour.awoken && !behaviour.destroyed)
                    Send(behaviour, "OnApplicationQuit");

            foreach (GameObject root in Roots.ToList())
                DestroyNow(root);

            nextFrame.Clear();
            endOfFrame.Clear();
            fixedUpdate.Clear();
            ActiveScene = -1;
            HasQuit = true;
        }

        internal static IEnumerable<GameObject> ActiveTree(GameObject gameObject)
        {
            if (!gameObject.activeSelf)
                yield break;

            yield return gameObject;
            foreach (Transform child in gameObject.transform.children.ToList())
                foreach (GameObject descendant in ActiveTree(child.gameObject))
                    yield return descendant;
        }

        private static IEnumerable<GameObject> Tree(GameObject gameObject) =>
            new[] { gameObject }.Concat(gameObject.transform.children.ToList().SelectMany(child => Tree(child.gameObject)));

        private static IEnumerable<MonoBehaviour> BehavioursOf(IEnumerable<GameObject> objects) =>
            objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>
        /// Sends Awake (once) and OnEnable to every script of an object that has become active.
        /// </summary>
        internal static void Activate(GameObject gameObject)
        {
            if (Loading || !gameObject.activeInHierarchy)
                return;

            foreach (MonoBehaviour behaviour in BehavioursOf(ActiveTree(gameObject)))
                Enable(behaviour);
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }

            if (!behaviour.enabledNow && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enabledNow = true;
                Send(behaviour, "OnEnable");
            }
        }

        /// <summary>
        /// Sends OnDisable to the scripts of an object that has become inactive, and stops their coroutines.
        /// </summary>
        internal static void Deactivate(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in BehavioursOf(Tree(gameObject)))
                if (behaviour.enabledNow)
                {
                    behaviour.enabledNow = false;
                    behaviour.generation++;
                    Send(behaviour, "OnDisable");
                }
        }

        private static void FlushDestroyed()
        {
            while (ToDestroy.Count > 0)
            {
                List<GameObject> batch = ToDestroy.ToList();
                ToDestroy.Clear();
                foreach (GameObject gameObject in batch)
                    DestroyNow(gameObject);
            }
        }

        private static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.destroyed)
                return;

            Deactivate(gameObject);
            List<GameObject> tree = Tree(gameObject).ToList();
            foreach (MonoBehaviour behaviour in BehavioursOf(tree))
                if (behaviour.awoken)
                    Send(behaviour, "OnDestroy");

            gameObject.transform.SetParent(null, false);
            Roots.Remove(gameObject);
            foreach (GameObject dead in tree)
            {
                dead.destroyed = true;
                foreach (Component component in dead.components)
                {
                    component.destroyed = true;
                    if (component is MonoBehaviour behaviour)
                        Behaviours.Remove(behaviour);
                }
            }
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            System.Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (System.Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }

            if (method == null)
                return;

            try
            {
                if (method.Invoke(behaviour, null) is IEnumerator routine)
                    behaviour.StartCoroutine(routine);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }

        /// <summary>
        /// Runs a coroutine up to its next yield and queues it for the point of the frame where that
        /// yield resumes: null and WaitUntil after Update, WaitForEndOfFrame at the frame's end,
        /// WaitForFixedUpdate at the next frame's physics step.
        /// </summary>
        internal static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                    return;
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                return;
            }

            // Any other yielded value, including a nested IEnumerator or a Coroutine from
            // StartCoroutine, resumes after the next frame's Update in this stub, while Unity
            // waits for the nested routine to finish.
            object current = coroutine.routine.Current;
            (current is WaitForEndOfFrame ? endOfFrame : current is WaitForFixedUpdate ? fixedUpdate : nextFrame).Add(coroutine);
        }

        private static void Resume(ref List<Coroutine> queue)
        {
            List<Coroutine> due = queue;
            queue = new List<Coroutine>();
            foreach (Coroutine coroutine in due)
            {
                if (coroutine.owner.destroyed || coroutine.generation != coroutine.owner.generation)
                    continue;

                try
                {
                    if (coroutine.routine.Current is WaitUntil wait && !wait.predicate())
                    {
                        nextFrame.Add(coroutine);
                        continue;
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    continue;
                }

                Step(coroutine);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };

        /// <summary>
        /// The scene is loaded at the start of the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.PendingScene = sceneBuildIndex;

        /// <summary>
        /// Unity's LoadSceneAsync returns an AsyncOperation to watch; this stub returns nothing and
        /// loads the scene at the next frame exactly as LoadScene does.
        /// </summary>
        public static void LoadSceneAsync(int sceneBuildIndex) => Engine.PendingScene = sceneBuildIndex;
    }
}
