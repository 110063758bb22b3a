// Stand-in for Unity's SceneManager, written for this project (Unity is not available here).
// Loading a scene only records its name; which objects exist is up to the host.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;

        // Host-facing: the name of the scene loaded last ("" before any load).
        public static string LoadedScene => active.name ?? "";

        public static void LoadScene(string sceneName) { active = new Scene { name = sceneName, buildIndex = -1 }; }
        public static void LoadScene(int sceneBuildIndex) { active = new Scene { name = sceneBuildIndex.ToString(), buildIndex = sceneBuildIndex }; }
        public static Scene GetActiveScene() => new Scene { name = active.name ?? "", buildIndex = active.buildIndex };

        // Called by EngineLoop.Reset.
        static void OnEngineReset() { active = default; }
    }
}
