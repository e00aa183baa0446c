// Stand-in for UnityEngine.SceneManagement (the engine is absent here): scenes are build actions registered with Engine.RegisterScene.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal string m_Name;
        public string name { get { return m_Name ?? ""; } }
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
    }
}
