// Stands in for UnityEngine.GameObject, Component and Behaviour: components, activation, tags, lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool m_Active = true;
        internal bool isAsset;
        internal int sceneHandle;
        /// <summary>
        /// Any string is accepted here, whereas Unity throws when assigned a tag that is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            m_Name = name;
            isAsset = Engine.buildingAssets;
            comps.Add(new Transform { go = this });
            if (!isAsset) { sceneHandle = Engine.activeScene.handle; Engine.all.Add(this); }
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get { return !isAsset && !destroyed && m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value || destroyed) return;
            bool was = activeInHierarchy;
            m_Active = value;
            Engine.ActivationChanged(this, was);
        }

        internal void SetScene(int handle)
        {
            sceneHandle = handle;
            foreach (Transform c in transform.children) c.gameObject.SetScene(handle);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (!isAsset && c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
            return c;
        }

        // [RequireComponent] first, then Awake and OnEnable at once when the object is active.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (type == typeof(Transform)) return transform;
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            if (activeInHierarchy && c is MonoBehaviour) Engine.Activate((MonoBehaviour)c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.comps) if (c is T) list.Add((T)(object)c);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.comps) if (c is T) return (T)(object)c;
            return default(T);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined just matches nothing here and gives null, unlike Unity,
            // which throws.
            foreach (GameObject go in Engine.all) if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        internal override string getName() { return go == null ? m_Name : go.m_Name; }
        internal override void setName(string value) { if (go == null) m_Name = value; else go.m_Name = value; }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled != value) { m_Enabled = value; Engine.EnabledChanged(this); } }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && go != null && go.activeInHierarchy; } }
    }
}
