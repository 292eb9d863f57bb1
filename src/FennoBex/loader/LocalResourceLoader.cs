using System.Collections;
using SynoRel.concurrent;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FennoBex.loader
{
    /// <summary>
    /// Loads from Resources and loads scenes, handing out futures that complete on the main
    /// thread.
    /// </summary>
    public class LocalResourceLoader
    {
        private static LocalResourceLoader _instance;

        public static LocalResourceLoader instance
        {
            get { return _instance ?? (_instance = new LocalResourceLoader()); }
        }

        public GameObject loadPrefab(string path)
        {
            return Resources.Load<GameObject>(path);
        }

        public FutureWithProgress<GameObject> loadPrefabAsync(string path)
        {
            var prefab = loadPrefab(path);
            return prefab != null ? FutureWithProgress.success(prefab)
                : FutureWithProgress.failure<GameObject>("Prefab not found: " + path);
        }

        /// <summary>
        /// There is no network here, so a web image always fails.
        /// </summary>
        public Future<Texture2D> loadWebPNG(string url)
        {
            return Future.failure<Texture2D>("No network to load " + url);
        }

        public Future<Texture2D> loadLocalPNG(string path)
        {
            var texture = Resources.Load<Texture2D>(path);
            return texture != null ? Future.success(texture)
                : Future.failure<Texture2D>("Texture not found: " + path);
        }

        /// <summary>
        /// Resolves with the loaded scene once the load is done; progress follows the load.
        /// </summary>
        public FutureWithProgress<Scene> loadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = SceneManager.LoadSceneAsync(sceneName, mode);
            var promise = new PromiseWithProgress<Scene>(() => operation.progress);
            CoroutineExecutor.instance.execute(awaitScene(operation, promise));
            return promise.futureWithProgress;
        }

        private IEnumerator awaitScene(AsyncOperation operation, PromiseWithProgress<Scene> promise)
        {
            while (!operation.isDone)
            {
                yield return null;
            }
            promise.resolve(SceneManager.GetActiveScene());
        }
    }
}
