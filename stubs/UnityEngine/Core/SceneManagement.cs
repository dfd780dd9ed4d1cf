// Stand-in for Unity's UnityEngine.SceneManagement: scenes are built by the builders the host registers (EngineHost.RegisterScene); LoadScene takes effect at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        // Empty for a scene that is not loaded.
        public string name { get { return m_Data == null ? "" : m_Data.m_Name; } }
    }

    internal sealed class SceneData
    {
        internal readonly string m_Name;
        internal SceneData(string name) { m_Name = name; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> s_Loaded = new List<SceneData>();
        internal static readonly SceneData s_DontDestroyOnLoad = new SceneData("DontDestroyOnLoad");
        internal static readonly List<GameObject> s_BuiltObjects = new List<GameObject>();   // made while a scene is built
        internal static SceneData s_Building;
        static SceneData s_Active;
        static readonly List<(string, LoadSceneMode)> s_Requests = new List<(string, LoadSceneMode)>();

        // After the scene's objects have had Awake and OnEnable, before their Start.
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCount { get { return s_Loaded.Count; } }

        public static Scene GetActiveScene() { return new Scene(s_Active); }

        public static Scene GetSceneAt(int index) { return new Scene(s_Loaded[index]); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!s_Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_Requests.Add((sceneName, mode));
        }

        // Where objects made now belong: the scene being built, else the active scene.
        internal static SceneData CurrentScene
        {
            get
            {
                if (s_Building != null) return s_Building;
                if (s_Active == null)
                {
                    s_Active = new SceneData("");
                    s_Loaded.Add(s_Active);
                }
                return s_Active;
            }
        }

        internal static void SetSceneRecursive(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            foreach (Transform child in go.m_Transform.m_Children) SetSceneRecursive(child.m_GameObject, scene);
        }

        internal static void ProcessLoads()
        {
            while (s_Requests.Count > 0)
            {
                (string name, LoadSceneMode mode) = s_Requests[0];
                s_Requests.RemoveAt(0);
                LoadNow(name, mode);
            }
        }

        // Single: every root not kept by DontDestroyOnLoad is destroyed first. The builder's objects go live
        // (Awake, OnEnable) once it has returned, then sceneLoaded is raised.
        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in EngineHost.GetRootObjects())
                    if (root.m_Scene != s_DontDestroyOnLoad) EngineHost.DestroyNow(root);
                s_Loaded.Clear();
                s_Active = null;
            }
            var scene = new SceneData(name);
            s_Loaded.Add(scene);
            if (s_Active == null) s_Active = scene;
            s_Building = scene;
            try { s_Builders[name](); }
            catch (Exception e) { EngineHost.ReportException(e); }
            finally { s_Building = null; }
            // All of the scene's objects exist (FindObjectsOfType sees them) before the first Awake.
            var tops = new List<GameObject>();
            var seen = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
            foreach (GameObject go in s_BuiltObjects)
            {
                if (go.m_Live || go.m_Destroyed) continue;
                Transform top = go.m_Transform;
                while (top.HasParent && !top.m_Parent.m_GameObject.m_Live) top = top.m_Parent;
                if (seen.Add(top.m_GameObject)) tops.Add(top.m_GameObject);
            }
            s_BuiltObjects.Clear();
            foreach (GameObject top in tops) EngineHost.Register(top);
            foreach (GameObject top in tops)
                if (!top.m_Destroyed && top.activeInHierarchy) EngineHost.Activate(top);
            try { sceneLoaded?.Invoke(new Scene(scene), mode); }
            catch (Exception e) { EngineHost.ReportException(e); }
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Requests.Clear();
            s_BuiltObjects.Clear();
            s_Active = null;
            s_Building = null;
        }
    }
}
