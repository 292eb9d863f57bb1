// Stands in for Unity's built-in components: SpriteRenderer, Animator, Camera, CanvasGroup (they hold values, draw nothing).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class SpriteRenderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
    }

    /// <summary>Records the triggers set (no state machine runs).</summary>
    public class Animator : Behaviour
    {
        public readonly List<int> triggers = new List<int>();
        public void SetTrigger(int id) { triggers.Add(id); }
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The enabled camera on the first active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.all)
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            // Divides by the whole screen size, so a camera that draws to only part of the screen
            // maps points as if it filled it; Unity measures against the camera's own pixel rect.
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }
}
