// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes are builders the host registers by build index.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        // At the end of the frame: every object not kept by DontDestroyOnLoad goes, then the scene is built.
        public static void LoadScene(int sceneBuildIndex) { Runtime.pendingScene = sceneBuildIndex; }

        public static Scene GetActiveScene() { return new Scene { buildIndex = Runtime.activeScene }; }
    }
}
