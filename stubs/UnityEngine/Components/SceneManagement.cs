// Stand-in for UnityEngine.SceneManagement and AsyncOperation (Unity is the host and is not rebuilt): records which
// scenes are loaded and raises sceneLoaded/sceneUnloaded at once; no scene content is loaded or destroyed here.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// This stub's AsyncOperation has no isDone, progress or completed event, which Unity's has.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal int handle;

        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => SceneManager.IsLoaded(this);

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
    }

    public static class SceneManager
    {
        static readonly List<string> build = new List<string> { "Main" };
        static readonly List<Scene> loaded = new List<Scene>();
        static int lastHandle;
        static Scene active;

        static SceneManager()
        {
            Engine.OnReset += Reset;
            Reset();
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        // Back to the first build scene alone, as at start.
        static void Reset()
        {
            loaded.Clear();
            active = Add(build[0]);
        }

        internal static bool IsLoaded(Scene s) => loaded.Contains(s);

        static Scene Add(string name)
        {
            var s = new Scene { handle = ++lastHandle, name = name, buildIndex = build.IndexOf(name) };
            loaded.Add(s);
            return s;
        }

        public static Scene GetActiveScene() => active;

        public static Scene GetSceneByName(string name) => loaded.Find(s => s.name == name);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= build.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not in the build settings");
                return;
            }
            LoadScene(build[sceneBuildIndex], mode);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene old in loaded.ToArray())
                {
                    loaded.Remove(old);
                    sceneUnloaded?.Invoke(old);
                }
            }
            // Any name is loaded in this stub, and one outside the build list gets buildIndex -1.
            // Unity logs an error and loads nothing for a scene that is not in the build settings.
            Scene s = Add(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                active = s;
            }
            sceneLoaded?.Invoke(s, mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        // As in Unity: null for a scene that is not loaded, or for the last loaded scene.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!IsLoaded(scene) || loaded.Count == 1)
            {
                Debug.LogError("Scene to unload is invalid or is the only loaded scene");
                return null;
            }
            loaded.Remove(scene);
            if (active == scene)
            {
                active = loaded[0];
            }
            sceneUnloaded?.Invoke(scene);
            return new AsyncOperation();
        }
    }
}
