// Stand-in for the Unity engine, which is not rebuilt here: scenes and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Progress of an asynchronous scene load.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal int requestFrame;

        /// <summary>When false the loaded scene waits without activating.</summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>Whether the scene has been activated.</summary>
        public bool isDone { get; internal set; }

        internal void Complete()
        {
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Whether a load replaces the open scenes.</summary>
    public enum LoadSceneMode
    {
        /// <summary>Replaces the open scenes.</summary>
        Single = 0
    }

    /// <summary>A handle to a loaded scene.</summary>
    public struct Scene
    {
        private readonly SceneManager.SceneData data;

        internal Scene(SceneManager.SceneData data)
        {
            this.data = data;
        }

        /// <summary>Scene name ("" for none).</summary>
        public string name => data?.name ?? "";

        /// <summary>Whether the scene is loaded.</summary>
        public bool isLoaded => data != null && data.loaded;

        /// <summary>The root objects of the scene, in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject g in EngineLoop.objects)
            {
                if (data != null && g.sceneData == data && g.transform.parent == null && !g.isDestroyed)
                {
                    roots.Add(g);
                }
            }
            return roots.ToArray();
        }

        /// <summary>Same scene.</summary>
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;

        /// <summary>Different scenes.</summary>
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;

        /// <summary>Same scene.</summary>
        public override bool Equals(object obj) => obj is Scene s && s.data == data;

        /// <summary>Hash of the scene.</summary>
        public override int GetHashCode() => data != null ? data.GetHashCode() : 0;
    }

    /// <summary>
    /// Loads scenes by name. A scene's objects are built by the Action registered under its name in
    /// the AssetTable (a scene with no entry loads empty).
    /// </summary>
    public static class SceneManager
    {
        /// <summary>State of one scene.</summary>
        internal sealed class SceneData
        {
            internal string name;
            internal bool loaded = true;
        }

        private static readonly List<SceneData> scenes = new List<SceneData>();
        private static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        internal static SceneData ActiveSceneData { get; private set; }
        internal static SceneData DontDestroyScene { get; private set; }

        static SceneManager()
        {
            Reset();
        }

        /// <summary>Raised after a scene was loaded and activated.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The active scene; new objects belong to it.</summary>
        public static Scene GetActiveScene() => new Scene(ActiveSceneData);

        /// <summary>The loaded scene with the name, or an invalid scene.</summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in scenes)
            {
                if (s.name == name && s.loaded)
                {
                    return new Scene(s);
                }
            }
            return new Scene(null);
        }

        /// <summary>
        /// Starts loading a scene (single mode); it activates at the first later frame where
        /// allowSceneActivation is true, replacing the open scenes except DontDestroyOnLoad objects.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName, requestFrame = Time.frameCount };
            pending.Add(op);
            return op;
        }

        /// <summary>Loads a scene; it replaces the active one in the next frame, as in Unity.</summary>
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        /// <summary>Activates the first pending load whose activation is allowed (called at the start of a frame).</summary>
        internal static void ActivatePending()
        {
            if (pending.Count == 0 || pending[0].requestFrame >= Time.frameCount)
            {
                return;
            }
            AsyncOperation op = pending[0];
            if (!op.allowSceneActivation)
            {
                return;
            }
            pending.RemoveAt(0);
            foreach (GameObject g in EngineLoop.objects.ToArray())
            {
                if (g.sceneData != DontDestroyScene && g.sceneData != null && g.transform.parent == null)
                {
                    EngineLoop.DestroyNow(g);
                }
            }
            foreach (SceneData s in scenes)
            {
                s.loaded = false;
            }
            scenes.Clear();
            SceneData data = new SceneData { name = op.sceneName };
            scenes.Add(data);
            ActiveSceneData = data;
            (AssetTable.Get(op.sceneName) as Action)?.Invoke();
            sceneLoaded?.Invoke(new Scene(data), LoadSceneMode.Single);
            op.Complete();
        }

        /// <summary>Back to one empty untitled active scene, no pending loads and no listeners.</summary>
        internal static void Reset()
        {
            scenes.Clear();
            pending.Clear();
            sceneLoaded = null;
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
            ActiveSceneData = new SceneData { name = "" };
            scenes.Add(ActiveSceneData);
        }
    }
}
