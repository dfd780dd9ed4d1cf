// Stand-in for Unity's UnityEngine.Object: names and ids, null once destroyed, Destroy at the end of the frame, Instantiate, DontDestroyOnLoad and FindObject(s)OfType.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int s_LastInstanceID;

        readonly int m_InstanceID = ++s_LastInstanceID;
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        // A component shares its GameObject's name.
        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name; }
            set
            {
                if (this is Component c && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        public int GetInstanceID() { return m_InstanceID; }

        public override string ToString() { return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() { return m_InstanceID; }

        // Takes effect at the end of the frame: until then the object still reads as alive.
        public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj); }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        // Moves the object's root (with its children) into the scene that survives scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            GameObject root = go.transform.Root.gameObject;
            if (root.m_Scene != null) SceneManager.SetSceneRecursive(root, SceneManager.s_DontDestroyOnLoad);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, null, Quaternion.identity);
        }

        // The clone keeps the original's local position, rotation and scale under the new parent.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, position, rotation);
        }

        // Active objects of the loaded scenes only (no prefab templates, no inactive objects).
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in EngineHost.s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (go is T g) { result.Add(g); continue; }
                foreach (Component c in go.m_Components)
                    if (c is T t && !c.m_Destroyed) result.Add(t);
            }
            return result.ToArray();
        }
    }
}
