// Stand-in for Unity's UnityEngine.Playables.Playable and ScriptPlayable<T>: handles on nodes of a PlayableGraph.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    // One node of a graph: its behaviour, its inputs with their weights, and its speed.
    internal sealed class PlayableNode
    {
        internal PlayableGraphData graph;
        internal PlayableBehaviour behaviour;
        internal readonly List<PlayableNode> inputs = new List<PlayableNode>();
        internal readonly List<float> weights = new List<float>();
        internal int outputCount;
        internal double speed = 1d;

        internal void SetInputCount(int count)
        {
            while (inputs.Count > count) { inputs.RemoveAt(inputs.Count - 1); weights.RemoveAt(weights.Count - 1); }
            while (inputs.Count < count) { inputs.Add(null); weights.Add(0f); }
        }

        internal void Connect(int index, PlayableNode input)
        {
            if (inputs.Count <= index) SetInputCount(index + 1);
            if (inputs[index] != null) inputs[index].outputCount--;
            inputs[index] = input;
            if (input != null) input.outputCount++;
        }
    }

    public struct Playable
    {
        internal readonly PlayableNode node;

        internal Playable(PlayableNode node) { this.node = node; }

        internal bool IsValid() { return node != null && !node.graph.destroyed; }

        // A node with the given number of empty inputs and no behaviour (a track's plain mixer).
        internal static Playable Create(PlayableGraph graph, int inputCount)
        {
            return new Playable(graph.data.AddNode(null, inputCount));
        }

        // A node whose behaviour is a fresh instance of a type known only at run time.
        internal static Playable CreateScript(PlayableGraph graph, Type behaviourType)
        {
            var behaviour = (PlayableBehaviour)Activator.CreateInstance(behaviourType, true);
            return new Playable(graph.data.AddNode(behaviour, 0));
        }

        public PlayableGraph GetGraph()
        {
            return node == null ? default(PlayableGraph) : new PlayableGraph(node.graph);
        }

        // Speed 0 holds the node; on the timeline's root it holds the whole timeline.
        public void SetSpeed(double value)
        {
            if (IsValid()) node.speed = value;
        }

        public int GetInputCount()
        {
            return node == null ? 0 : node.inputs.Count;
        }

        public Playable GetInput(int inputIndex)
        {
            return new Playable(node.inputs[inputIndex]);
        }

        public float GetInputWeight(int inputIndex)
        {
            return node.weights[inputIndex];
        }

        public void SetInputWeight(int inputIndex, float weight)
        {
            node.weights[inputIndex] = weight;
        }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        readonly PlayableNode m_Node;

        ScriptPlayable(PlayableNode node) { m_Node = node; }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T>(graph.data.AddNode(new T(), inputCount));
        }

        public T GetBehaviour()
        {
            return m_Node == null ? null : (T)m_Node.behaviour;
        }

        public void SetInputCount(int value)
        {
            m_Node.SetInputCount(value);
        }

        public static implicit operator Playable(ScriptPlayable<T> playable)
        {
            return new Playable(playable.m_Node);
        }
    }
}
