// Stand-in only, no Unity counterpart: UnityEngine.EngineHost is the engine loop that the host program drives (scenes, frames, input, quit) and the lifecycle that Unity runs (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // ---- For the host ------------------------------------------------------------------------------

        // Seconds of simulated time per frame.
        public static float FrameStep = 1f / 30f;

        // Receives every log line as (kind, message), kind being "Log", "Error" or "Exception"; unset, lines go to the console.
        public static Action<string, string> LogWriter;

        // Development build (Debug.isDebugBuild); off unless set.
        public static bool IsDevelopmentBuild { get { return Debug.s_IsDebugBuild; } set { Debug.s_IsDebugBuild = value; } }

        public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.s_PersistentDataPath = value; } }

        // The builder creates the scene's objects; they get Awake/OnEnable once it returns, as a loaded scene does.
        public static void RegisterScene(string name, Action build) { SceneManager.s_Builders[name] = build; }

        // Starts afresh: destroys everything still loaded (kept objects too), drops tweens, resets time and input, then loads the scene at once.
        public static void Start(string scene)
        {
            if (!SceneManager.s_Builders.ContainsKey(scene)) throw new ArgumentException("No builder registered for scene '" + scene + "'");
            foreach (GameObject root in GetRootObjects()) DestroyNow(root);
            s_DestroyQueue.Clear();
            Coroutines.Clear();
            DG.Tweening.DOTween.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            SceneManager.LoadNow(scene, LoadSceneMode.Single);
        }

        // One frame: Start of new components, trigger enters, Update, coroutines, LateUpdate, tweens, end-of-frame coroutines, destroys, scene loads.
        public static void Step()
        {
            Time.Advance(FrameStep);
            Input.BeginFrame();
            foreach (Behaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.m_Running || b.m_Destroyed) continue;
                b.m_Started = true;
                Send(b, "Start");
            }
            Physics.SendTriggerEnters();
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (b.m_Started && b.m_Running && !b.m_Destroyed) Send(b, "Update");
            Coroutines.RunFrame();
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (b.m_Started && b.m_Running && !b.m_Destroyed) Send(b, "LateUpdate");
            try { DG.Tweening.DOTween.ManualUpdate(Time.deltaTime, Time.unscaledDeltaTime); }
            catch (Exception e) { ReportException(e); }
            Coroutines.RunEndOfFrame();
            ProcessDestroys();
            SceneManager.ProcessLoads();
        }

        // The mouse position applies at once; the button state applies with the next frame (GetMouseButtonDown/Up are true only then).
        public static void SetMouse(Vector3 position, bool button)
        {
            Input.s_MousePosition = position;
            Input.s_NextButton = button;
        }

        // The key reads as pressed (GetKeyDown) during the next frame only.
        public static void SetKeyDown(KeyCode key) { Input.s_NextKeysDown.Add(key); }

        // OnApplicationQuit on every active behaviour, then every object is destroyed (OnDisable, OnDestroy), as when Unity quits.
        public static void Quit()
        {
            foreach (Behaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy) Send(b, "OnApplicationQuit");
            foreach (GameObject root in GetRootObjects()) DestroyNow(root);
        }

        // The app going to the background (true) or coming back (false): OnApplicationFocus and OnApplicationPause.
        public static void Pause(bool paused)
        {
            foreach (string message in paused ? new[] { "OnApplicationFocus", "OnApplicationPause" } : new[] { "OnApplicationPause", "OnApplicationFocus" })
                foreach (Behaviour b in s_Behaviours.ToArray())
                    if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy)
                        Send(b, message, message == "OnApplicationPause" ? paused : !paused);
        }

        // Calls the named method (no parameters, any visibility) on every behaviour of an active object, as Unity's
        // SendMessage; the host uses it for OnMouseDown/OnMouseUp.
        public static void SendMessage(GameObject target, string message)
        {
            if (Object.IsNull(target) || !target.activeInHierarchy) return;
            foreach (Component c in target.m_Components.ToArray())
                if (c is Behaviour b && !b.m_Destroyed) Send(b, message);
        }

        // The root objects of the loaded scenes, then those kept by DontDestroyOnLoad, in creation order.
        public static List<GameObject> GetRootObjects()
        {
            var roots = new List<GameObject>();
            var scenes = new List<SceneData>(SceneManager.s_Loaded) { SceneManager.s_DontDestroyOnLoad };
            foreach (SceneData scene in scenes)
                foreach (GameObject go in s_Objects)
                    if (!go.m_Destroyed && go.m_Scene == scene && !go.m_Transform.HasParent) roots.Add(go);
            return roots;
        }

        // ---- Lifecycle ---------------------------------------------------------------------------------

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();     // live objects, creation order
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();    // live behaviours, creation order
        internal static int s_DetachedDepth;   // > 0 while Resources or Instantiate put objects together outside the world
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void OnGameObjectCreated(GameObject go)
        {
            if (s_DetachedDepth > 0) return;
            Place(go, null);
        }

        // Puts a new root (or a tree made under parent) into its scene: live at once, or after the scene being built is done.
        internal static void Place(GameObject go, Transform parent)
        {
            bool underParent = !ReferenceEquals(parent, null);
            SceneManager.SetSceneRecursive(go, underParent ? parent.m_GameObject.m_Scene : SceneManager.CurrentScene);
            if (go.m_Scene == null) return;   // made under a prefab template: it stays a template
            if (underParent ? parent.m_GameObject.m_Live : SceneManager.s_Building == null) GoLive(go);
            else SceneManager.s_BuiltObjects.Add(go);
        }

        internal static void GoLive(GameObject root)
        {
            Register(root);
            if (root.activeInHierarchy) Activate(root);
        }

        internal static void Register(GameObject go)
        {
            if (go.m_Destroyed) return;
            if (!go.m_Live)
            {
                go.m_Live = true;
                s_Objects.Add(go);
                foreach (Component c in go.m_Components)
                    if (c is Behaviour b) s_Behaviours.Add(b);
            }
            foreach (Transform child in go.m_Transform.m_Children) Register(child.m_GameObject);
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!(c is Behaviour b)) return;
            s_Behaviours.Add(b);
            if (c.m_GameObject.activeInHierarchy) Wake(b);
        }

        // Awake once, then OnEnable when enabled.
        static void Wake(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, "Awake");
            }
            if (b.m_Enabled && !b.m_Running && !b.m_Destroyed && b.m_GameObject.activeInHierarchy)
            {
                b.m_Running = true;
                Send(b, "OnEnable");
            }
        }

        // The object has become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) return;
                if (c is Behaviour b && !b.m_Destroyed) Wake(b);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf && go.activeInHierarchy) Activate(child.m_GameObject);
        }

        // The object is no longer active in the hierarchy: OnDisable, and its coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b) Disable(b);
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_GameObject.m_ActiveSelf) Deactivate(child.m_GameObject);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (ReferenceEquals(go, null) || !go.m_Live || b.m_Destroyed || !go.activeInHierarchy) return;
            if (b.m_Enabled) Wake(b);
            else Disable(b);
        }

        static void Disable(Behaviour b)
        {
            if (!b.m_Running) return;
            b.m_Running = false;
            Send(b, "OnDisable");
        }

        internal static void OnParentChanged(GameObject go, bool wasActive)
        {
            if (go.m_Scene == null) return;
            Transform parent = go.m_Transform.m_Parent;
            if (!ReferenceEquals(parent, null) && parent.m_GameObject.m_Scene != null)
                SceneManager.SetSceneRecursive(go, parent.m_GameObject.m_Scene);
            if (!go.m_Live)
            {
                if (!ReferenceEquals(parent, null) && parent.m_GameObject.m_Live) GoLive(go);
                return;
            }
            bool active = go.activeInHierarchy;
            if (active && !wasActive) Activate(go);
            else if (!active && wasActive) Deactivate(go);
        }

        // ---- Destroy ------------------------------------------------------------------------------------

        internal static void QueueDestroy(Object o)
        {
            if (Object.IsNull(o) || o.m_DestroyQueued) return;
            o.m_DestroyQueued = true;
            s_DestroyQueue.Add(o);
        }

        internal static void ProcessDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch)
                {
                    o.m_DestroyQueued = false;
                    DestroyNow(o);
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            GameObject owner = o as GameObject ?? (o as Component)?.m_GameObject;
            if (!ReferenceEquals(owner, null) && owner.m_Scene == null)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss: " + o.name);
                return;
            }
            if (o is GameObject go) DestroyGameObject(go);
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead.");
            else if (o is Component c) DestroyComponent(c);
            else o.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Live && go.activeInHierarchy) Deactivate(go);
            if (go.m_Live) CallOnDestroy(go);
            if (go.m_Destroyed) return;
            go.m_Transform.Attach(null);
            MarkDestroyed(go);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        static void CallOnDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed) Send(b, "OnDestroy");
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) CallOnDestroy(child.m_GameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children) MarkDestroyed(child.m_GameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && c.m_GameObject.m_Live)
            {
                Disable(b);
                if (b.m_Awoken) Send(b, "OnDestroy");
            }
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
            s_Behaviours.RemoveAll(x => x.m_Destroyed);
        }

        // ---- Messages -----------------------------------------------------------------------------------

        // A message is an instance method of that name, public or private, on the class or a base class.
        static MethodInfo FindMessage(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (s_Messages.TryGetValue(key, out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount) { found = m; break; }
            s_Messages[key] = found;
            return found;
        }

        internal static void Send(Behaviour b, string message) { Invoke(b, FindMessage(b.GetType(), message, 0), null); }

        internal static void Send(Behaviour b, string message, object argument) { Invoke(b, FindMessage(b.GetType(), message, 1), new[] { argument }); }

        static void Invoke(Behaviour b, MethodInfo method, object[] args)
        {
            if (method == null) return;
            try
            {
                // A message written as a coroutine (IEnumerator Start) runs as one.
                if (method.Invoke(b, args) is IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { ReportException(e.InnerException); }
        }

        // Unity logs an exception thrown by a script and goes on.
        internal static void ReportException(Exception e) { Debug.Write("Exception", e.ToString()); }
    }
}
