// Stand-in for Unity's UnityEngine.GameObject: components, activation through the hierarchy, lookup by name; lifecycle messages run through EngineHost.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a component list whose first entry is the Transform (a Transform subtype added later
    /// replaces it there), reads activeInHierarchy by walking the parent chain on every call, and
    /// reports creation, activation changes and added components to EngineHost, which sends
    /// lifecycle messages only once the object is live. Component lookups skip destroyed components
    /// and search depth first, and Find scans EngineHost's live objects in creation order, matching
    /// a slash path from its last segment up through the parents.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;   // null for a prefab template (or a clone still being put together)
        internal bool m_Live;         // part of the running world: lifecycle messages run

        public GameObject(string name)
        {
            m_Name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineHost.OnGameObjectCreated(this);
        }

        // Each component is added in turn, so an active object's Awake runs as it is added.
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            if (m_Live && !m_Destroyed && wasActive != activeInHierarchy)
            {
                if (value) EngineHost.Activate(this);
                else EngineHost.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // AddComponent<RectTransform> replaces the Transform, keeping its place in the hierarchy.
        internal Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (m_Transform.GetType() == type) return m_Transform;
                var replacement = (Transform)Activator.CreateInstance(type, true);
                replacement.m_GameObject = this;
                replacement.TakeOver(m_Transform);
                m_Transform.m_Destroyed = true;
                m_Components[0] = replacement;
                m_Transform = replacement;
                return replacement;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            m_Components.Add(component);
            if (m_Live) EngineHost.OnComponentAdded(component);
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && c is T t) found.Add(t);
            return found.ToArray();
        }

        // Depth first, this object included; only objects active in the hierarchy are searched, unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = new List<Component>();
            if (includeInactive || activeInHierarchy) Collect(typeof(T), found, true, includeInactive);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<Component>();
            if (activeInHierarchy) Collect(typeof(T), found, false, false);
            return found.ConvertAll(c => (T)(object)c).ToArray();
        }

        void Collect(Type type, List<Component> found, bool firstOnly, bool includeInactive)
        {
            foreach (Component c in m_Components)
            {
                if (c.m_Destroyed || !type.IsInstanceOfType(c)) continue;
                found.Add(c);
                if (firstOnly) return;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (!includeInactive && !child.m_GameObject.m_ActiveSelf) continue;
                child.m_GameObject.Collect(type, found, firstOnly, includeInactive);
                if (firstOnly && found.Count > 0) return;
            }
        }

        // An active object of the loaded scenes by name, or by a path such as "Parent/Child" ("/Root/Child" from a root).
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            foreach (GameObject go in EngineHost.s_Objects)
                if (!go.m_Destroyed && go.activeInHierarchy && MatchesPath(go, path)) return go;
            return null;
        }

        static bool MatchesPath(GameObject go, string[] path)
        {
            Transform t = go.m_Transform;
            for (int i = path.Length - 1; i >= 0; i--)
            {
                if (i == 0 && path[0].Length == 0) return ReferenceEquals(t, null);
                if (ReferenceEquals(t, null) || t.m_GameObject.m_Name != path[i]) return false;
                t = t.m_Parent;
            }
            return true;
        }
    }
}
