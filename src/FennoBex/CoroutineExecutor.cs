using System.Collections;
using UnityEngine;

namespace FennoBex
{
    /// <summary>
    /// Runs coroutines on a DontDestroyOnLoad object, so they survive the scene loads they wait on.
    /// </summary>
    public class CoroutineExecutor : MonoBehaviour, ICoroutineExecutor
    {
        private static CoroutineExecutor _instance;

        public static CoroutineExecutor instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("CoroutineExecutor");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<CoroutineExecutor>();
                }
                return _instance;
            }
        }

        public void execute(IEnumerator task)
        {
            StartCoroutine(task);
        }
    }
}
