// Stand-in for the Unity engine: UnityEngine.SceneManagement (one scene at a time, from the host's scene table).

namespace UnityEngine.SceneManagement
{
    public static partial class SceneManager
    {
        public static void LoadScene(string sceneName) => Application.LoadLevel(sceneName);
    }
}
