// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): a load destroys the objects
// not kept with DontDestroyOnLoad and raises sceneLoaded; the host builds the scene's objects then.
using System;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        public bool isDone;
        internal string sceneName;
        public float progress { get { return isDone ? 1f : 0.9f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>
    /// Only Single exists here, while Unity also offers Additive loading.
    /// </summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        static Scene active;
        static AsyncOperation pending;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName) { pending = new AsyncOperation { sceneName = sceneName }; }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = new AsyncOperation { sceneName = sceneName };
            return pending;
        }

        internal static void Reset() { pending = null; active = new Scene(); sceneLoaded = null; }

        internal static void LoadPending()
        {
            AsyncOperation op = pending;
            if (op == null || !op.allowSceneActivation) return;
            pending = null;
            foreach (GameObject g in Engine.objects.ToArray())
                if (g && g.transform.parent == null && !g.keepOnLoad) Object.Destroy(g);
            Engine.objects.RemoveAll(g => !g);
            active = new Scene { name = op.sceneName };
            op.isDone = true;
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }
    }
}
