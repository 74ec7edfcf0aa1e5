// Stand-in for Unity's scene manager (namespace UnityEngine.SceneManagement), not Unity itself: the
// named scene replaces the current one at the next frame of the stand-in's Host.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
    }
}
