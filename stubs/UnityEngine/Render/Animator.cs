// Stand-in for Unity's UnityEngine.Animator: keeps its parameters and steps through its controller's states by trigger and clip length; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string m_Name;

        internal AnimatorStateInfo(string name)
        {
            m_Name = name;
        }

        // Takes the state's name or its path in the base layer.
        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        public float speed = 1f;

        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private AnimatorControllerState m_State;
        private float m_StateTime;

        /// <summary>A different controller starts again from its first state.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                if (value == m_Controller) return;
                m_Controller = value;
                m_State = null;
            }
        }

        // A trigger stays set until a state that it enters uses it.
        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }

        /// <summary>
        /// layerIndex is ignored because this stub has only one layer, whereas Unity reads the
        /// state of the layer given.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State != null ? m_State.name : null);
        }

        void Update()
        {
            List<AnimatorControllerState> states = m_Controller != null ? m_Controller.GetStates() : null;
            if (states == null || states.Count == 0) return;

            if (m_State == null) Enter(states[0]);

            foreach (AnimatorControllerState state in states)
            {
                if (!string.IsNullOrEmpty(state.trigger) && m_Triggers.Remove(state.trigger))
                {
                    // The change of state is immediate, with none of the blend time that a Unity
                    // transition may have.
                    Enter(state);
                    break;
                }
            }

            m_StateTime += Time.deltaTime * speed;
            AnimationClip clip = m_Controller.GetClip(m_State.clip);
            if (clip != null && !clip.isLooping && m_StateTime >= clip.length)
            {
                AnimatorControllerState next = string.IsNullOrEmpty(m_State.next) ? null : states.Find(s => s.name == m_State.next);
                Enter(next ?? states[0]);
            }
        }

        private void Enter(AnimatorControllerState state)
        {
            m_State = state;
            m_StateTime = 0f;
        }
    }
}
