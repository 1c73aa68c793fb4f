// Stand-in of the Unity engine for running these scripts headless: UnityEngine.SceneManagement (scenes come from builders the host registers).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Engine.SceneData data;
        internal Scene(Engine.SceneData d) { data = d; }

        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }

        public GameObject[] GetRootGameObjects()
        {
            if (!isLoaded) throw new System.ArgumentException("The scene is not loaded.");
            return data.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Where Unity checks the build settings, this stub accepts only names the host has
            // registered a builder for.
            if (!EngineHost.builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            Engine.sceneOps.Add(() => { Engine.LoadScene(sceneName, mode); op.finished = true; });
            return op;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene(Engine.scenes.Find(s => s.name == name));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            Engine.sceneOps.Add(() => { if (scene.data != null) Engine.UnloadScene(scene.data); op.finished = true; });
            return op;
        }
    }
}
