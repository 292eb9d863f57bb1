// Stands in for UnityEngine.SceneManagement: scenes are registered build code (StandInHost.RegisterScene), not files.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        readonly int m_Handle;
        readonly string m_Name;
        internal Scene(int handle, string name) { m_Handle = handle; m_Name = name; }
        public string name { get { return m_Name; } }
        public int handle { get { return m_Handle; } }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object o) { return o is Scene && (Scene)o == this; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene> sceneUnloaded;
        internal static void RaiseUnloaded(Scene s) { if (sceneUnloaded != null) sceneUnloaded(s); }

        public static Scene GetActiveScene() { return Engine.activeScene; }

        /// <summary>Over the next frame: destroys the scene objects not kept by DontDestroyOnLoad, raises
        /// sceneUnloaded, builds the registered scene, then isDone. Only Single loads are stood in for.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Engine.LoadScene(sceneName);
        }
    }
}
