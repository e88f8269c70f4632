// Stand-in for Unity's scene manager (not Unity): scenes are what Engine.AddScene registered.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Outside a frame at once, inside one at the frame's end.</summary>
        public static void LoadScene(string name)
        {
            if (Engine.inFrame) Engine.sceneToLoad = name;
            else Engine.Load(name);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var operation = Engine.loading = new AsyncOperation();
            LoadScene(name);
            return operation;
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
    }
}
