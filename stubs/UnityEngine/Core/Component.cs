// Stand-in for Unity's UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject: a component lives on a GameObject; a Behaviour can be enabled; the messages (Awake, Start, Update...) are called by EngineHost.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.m_Transform; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        internal bool m_Awoken;   // Awake has run
        internal bool m_Started;  // Start has run
        internal bool m_Running;  // OnEnable has run and OnDisable has not since

        // Turning it on or off on an active object runs OnEnable or OnDisable.
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EngineHost.OnEnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs to the first yield at once; stops when the object is deactivated or destroyed.
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
    }

    public class ScriptableObject : Object
    {
    }
}
