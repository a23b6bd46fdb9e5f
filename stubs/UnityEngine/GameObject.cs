// Stand-in for UnityEngine's GameObject (the engine can't run here): components, activity, lookup by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true;
        internal bool isAsset;       // a prefab/bundle asset: never in the scene, never gets messages
        internal bool placeholder;   // a blank stand-in for missing scene objects or art
        internal bool fieldBlank;    // a blank for an unset prefab field: Find makes no children under it
        internal bool dontDestroy;   // survives scene loads
        internal bool live;          // in the scene: gets messages, found by Find
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false, false)
        {
            Runtime.Register(this);
        }

        /// <summary>An object not yet in the scene (assets, clones under construction).</summary>
        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            isAsset = asset;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            components.Add(m_transform);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform p = m_transform.m_parent;
                return m_active && ((object)p == null || p.m_gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now) Runtime.Activate(this);
                else Runtime.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Runtime.AddComponent(this, componentType, true); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T) return (T)(object)c;
            return (T)(object)Grow(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return Grow(type);
        }

        /// <summary>
        /// A placeholder stands for scene content or art that isn't here: asked for an engine
        /// component it lacks (the scene's Light, a nav plane's MeshFilter), it gets a blank one.
        /// </summary>
        Component Grow(Type type)
        {
            if (!placeholder || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)
                || typeof(Transform).IsAssignableFrom(type) || !Resources.IsEngineType(type)) return null;
            return Runtime.AddComponent(this, type, true);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in m_transform.children.ToArray())
            {
                found = child.m_gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            if (list.Count == 0 && Grow(typeof(T)) is T grown) list.Add(grown);
            return list.ToArray();
        }

        internal void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T) list.Add((T)(object)c);
            foreach (Transform child in m_transform.children.ToArray())
                child.m_gameObject.CollectInChildren(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
            {
                T found = t.m_gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>Components of type T on this object and its parents (used by the host).</summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                if (includeInactive || t.m_gameObject.activeInHierarchy)
                    foreach (Component c in t.m_gameObject.components)
                        if (c is T) list.Add((T)(object)c);
            return list.ToArray();
        }

        /// <summary>
        /// The first live active object with this name; when none has it and the name is one of the
        /// missing world scene's (Host.SceneObjects), a blank placeholder of that name is made in
        /// the current scene; else null.
        /// </summary>
        public static GameObject Find(string name) { return Runtime.Find(name); }
    }
}
