// Stand-in for UnityEngine.SceneManagement and AsyncOperation: scenes are the builders the host
// registered, in the order it registered them; a load happens at the end of the frame.
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool readyToLoad;
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        // Loading climbs to 0.9 over a few frames, then waits there for allowSceneActivation.
        internal void Advance()
        {
            if (isDone) return;
            progress = System.Math.Min(0.9f, progress + 0.3f);
            readyToLoad = progress >= 0.9f && allowSceneActivation;
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null && name == EngineHost.ActiveScene;
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings => EngineHost.BuildOrder.Count;

        public static Scene GetActiveScene() => new Scene { name = EngineHost.ActiveScene };

        public static Scene GetSceneByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < EngineHost.BuildOrder.Count
                ? new Scene { name = EngineHost.BuildOrder[buildIndex] }
                : new Scene();

        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation { sceneName = sceneName };
            EngineHost.AsyncOperations.Add(op);
            return op;
        }

        // Only one scene is ever loaded here, and Unity does not unload the last loaded scene.
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            Debug.LogError("Unloading the last loaded scene is not supported.");
            return null;
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < EngineHost.BuildOrder.Count
                ? "Assets/Scenes/" + EngineHost.BuildOrder[buildIndex] + ".unity"
                : "";
    }
}
