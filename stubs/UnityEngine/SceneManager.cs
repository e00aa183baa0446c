// Stand-in for UnityEngine.SceneManagement (the engine is absent here): scenes are build actions registered with Engine.RegisterScene.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name ?? ""; } }
        public int buildIndex { get { return Engine.SceneIndexOf(m_Name); } }
        public bool isLoaded { get { return m_Name != null && m_Name == Engine.ActiveSceneName; } }
        public bool IsValid() { return m_Name != null && Engine.SceneExists(m_Name); }
        public GameObject[] GetRootGameObjects() { return Engine.SceneRoots; }
    }

    public static class SceneManager
    {
        /// <summary>Destroys the roots not kept by DontDestroyOnLoad and runs the registered build: at once between frames, at the end of the frame during one.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }

        public static void LoadScene(int sceneBuildIndex)
        {
            string name = Engine.SceneNameAt(sceneBuildIndex);
            if (name == null) { Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been registered."); return; }
            Engine.LoadScene(name);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Additive) throw new NotSupportedException("Additive scene loading is not part of the stand-in.");
            LoadScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { LoadScene(sceneBuildIndex); return new AsyncOperation(); }

        public static Scene GetActiveScene() { return new Scene { m_Name = Engine.ActiveSceneName }; }
        public static int sceneCount { get { return 1; } }
    }
}
