// Stand-in helper with no Unity counterpart: runs the services' callbacks on a later engine frame, as Unity's SDKs answer after the call has returned.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One kept object ("[Unity Services]", DontDestroyOnLoad) whose Update runs the actions queued
    /// in an earlier frame. When the engine's objects are destroyed, the next request makes a new one
    /// (and the remote settings are fetched again for that run).
    /// </summary>
    internal sealed class ServicesRunner : MonoBehaviour
    {
        static ServicesRunner s_Instance;

        // Queued actions and the frame each was queued in; this object is never cloned.
        readonly List<KeyValuePair<int, Action>> m_Pending = new List<KeyValuePair<int, Action>>();

        /// <summary>Set once the remote settings fetch has been queued for this run.</summary>
        internal bool RemoteSettingsRequested;

        internal static ServicesRunner Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    GameObject runner = new GameObject("[Unity Services]");
                    DontDestroyOnLoad(runner);
                    s_Instance = runner.AddComponent<ServicesRunner>();
                }
                return s_Instance;
            }
        }

        /// <summary>Runs the action in the Update of a frame after this one.</summary>
        internal void Later(Action action)
        {
            m_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            // Entries are in frame order; those queued while running wait for the next frame.
            while (m_Pending.Count > 0 && m_Pending[0].Key < Time.frameCount)
            {
                Action action = m_Pending[0].Value;
                m_Pending.RemoveAt(0);
                action();
            }
        }
    }
}
