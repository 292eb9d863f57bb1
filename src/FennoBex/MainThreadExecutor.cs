using SynoRel.concurrent;
using UnityEngine;

namespace FennoBex
{
    /// <summary>
    /// Takes work from any thread and runs it in order on the main thread, once a frame. The queue
    /// outlives the host object; touch instance first on the main thread, which creates the host.
    /// </summary>
    public class MainThreadExecutor : MonoBehaviour
    {
        private static readonly SerialExecutor queue = new SerialExecutor();
        private static MainThreadExecutor _instance;

        public static MainThreadExecutor instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("MainThreadExecutor");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MainThreadExecutor>();
                }
                return _instance;
            }
        }

        public ISerialExecutor executor
        {
            get { return queue; }
        }

        public void submit(Procedure fn)
        {
            queue.submit(fn);
        }

        void Update()
        {
            queue.run();
        }
    }
}
