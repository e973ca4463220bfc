// Stand-in for Unity's scene manager: scenes in Host.scenes' build order, built by Host.buildScene.
namespace UnityEngine.SceneManagement;

public struct Scene {
    public string name;
    public int buildIndex;
}

public static class SceneManager {
    public static Scene GetActiveScene() => new Scene { name = Host.activeScene, buildIndex = System.Array.IndexOf(Host.scenes, Host.activeScene) };

    // As in Unity, the scene loads at the start of the next frame.
    public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;

    public static void LoadScene(int sceneBuildIndex) => LoadScene(Host.scenes[sceneBuildIndex]);
}
