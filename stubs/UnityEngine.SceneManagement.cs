// Stand-in for Unity's scene manager (UnityEngine.SceneManagement), not Unity itself: a scene loads over a few frames, then is reported as loaded.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static AsyncOperation operation;
        static object scene;
        /// <summary>
        /// Not a Unity member: gives the index or name last loaded once its operation is done.
        /// </summary>
        public static object loadedScene => operation?.isDone == true ? scene : null;
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Load(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Load(sceneName);

        static AsyncOperation Load(object next)
        {
            scene = next;
            return operation = new AsyncOperation();
        }
    }
}
