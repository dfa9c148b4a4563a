// Stand-in for the Unity engine: not Unity's code, only what this game calls, written for it.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame, the objects not kept by DontDestroyOnLoad go and the host builds
        /// the named scene.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
