// Stand-in for Unity's RuntimeAnimatorController and AnimatorOverrideController: the controller lists the states that the Animator stand-in steps through; an override swaps clips by the original clip's name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One state of a controller: a trigger that enters it from any state, the clip it plays, and
    /// the state it returns to when a clip that does not loop has played (the first state when
    /// empty). A state without a clip stays until a trigger leaves it.
    /// </summary>
    [Serializable]
    public class AnimatorControllerState
    {
        public string name;
        public string trigger;
        public AnimationClip clip;
        public string next;
    }

    public class RuntimeAnimatorController : Object
    {
        // The first state is the one an Animator starts in.
        public List<AnimatorControllerState> states = new List<AnimatorControllerState>();

        internal virtual List<AnimatorControllerState> GetStates()
        {
            return states;
        }

        internal virtual AnimationClip GetClip(AnimationClip original)
        {
            return original;
        }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        private Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            m_Controller = controller;
        }

        /// <summary>Plays the given clip wherever the controller plays the clip of this name.</summary>
        public AnimationClip this[string name]
        {
            set { m_Overrides[name] = value; }
        }

        internal override List<AnimatorControllerState> GetStates()
        {
            return m_Controller != null ? m_Controller.GetStates() : states;
        }

        internal override AnimationClip GetClip(AnimationClip original)
        {
            if (original != null && m_Overrides.TryGetValue(original.name, out AnimationClip clip) && clip != null)
                return clip;
            return m_Controller != null ? m_Controller.GetClip(original) : original;
        }
    }
}
