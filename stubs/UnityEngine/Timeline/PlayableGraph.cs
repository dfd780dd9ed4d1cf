// Stand-in for Unity's UnityEngine.Playables.PlayableGraph: the nodes a director built, and the table that resolves exposed references.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    internal sealed class PlayableGraphData
    {
        internal readonly IExposedPropertyTable resolver;
        internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
        internal bool destroyed;

        internal PlayableGraphData(IExposedPropertyTable resolver) { this.resolver = resolver; }

        internal PlayableNode AddNode(PlayableBehaviour behaviour, int inputCount)
        {
            var node = new PlayableNode { graph = this, behaviour = behaviour };
            node.SetInputCount(inputCount);
            nodes.Add(node);
            return node;
        }
    }

    public struct PlayableGraph
    {
        internal readonly PlayableGraphData data;

        internal PlayableGraph(PlayableGraphData data) { this.data = data; }

        internal bool IsValid() { return data != null && !data.destroyed; }

        public IExposedPropertyTable GetResolver()
        {
            return data == null ? null : data.resolver;
        }

        // Roots are the nodes that feed no other node, in the order they were created.
        public Playable GetRootPlayable(int index)
        {
            if (!IsValid()) return default(Playable);
            foreach (var node in data.nodes)
            {
                if (node.outputCount == 0 && index-- == 0) return new Playable(node);
            }
            return default(Playable);
        }
    }
}
