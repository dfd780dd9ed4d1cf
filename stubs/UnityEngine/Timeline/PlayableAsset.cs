// Stand-in for Unity's UnityEngine.Playables.PlayableAsset and PlayableBinding: an asset that makes a playable for a graph.
using System;

namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    // One output of a timeline: the track that is the binding key, and the type of object it binds to (null: a GameObject).
    public struct PlayableBinding
    {
        readonly Object m_SourceObject;
        readonly Type m_SourceBindingType;

        internal PlayableBinding(Object sourceObject, Type sourceBindingType)
        {
            m_SourceObject = sourceObject;
            m_SourceBindingType = sourceBindingType;
        }

        public Object sourceObject { get { return m_SourceObject; } }
        public Type sourceBindingType { get { return m_SourceBindingType; } }
    }
}
