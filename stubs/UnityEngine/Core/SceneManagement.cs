// Stand-in for the Unity engine: UnityEngine.SceneManagement (one scene at a time, from the host's scene table).

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        internal int index;
        public string name => index >= 0 && index < SceneTable.Count ? SceneTable.Name(index) : null;
        public int buildIndex => index;
        public bool isLoaded => index >= 0 && index == SceneTable.loaded;
        public bool IsValid() => index >= 0 && index < SceneTable.Count;
        public GameObject[] GetRootGameObjects() => isLoaded ? Engine.roots.FindAll(g => !g.keep).ToArray() : new GameObject[0];
    }

    public static partial class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { index = SceneTable.loaded };
        public static void LoadScene(string sceneName) => Application.LoadLevel(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Application.LoadLevel(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Application.LoadLevelAsync(sceneName);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Application.LoadLevelAsync(sceneBuildIndex);
    }
}
