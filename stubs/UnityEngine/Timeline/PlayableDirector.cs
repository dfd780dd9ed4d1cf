// Stand-in for Unity's UnityEngine.Playables.PlayableDirector: plays its TimelineAsset's clips frame by frame, keeps track bindings and exposed references.
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        public PlayableAsset playableAsset;

        // Track bindings (key: the track, value: the bound object) and exposed references, as parallel lists.
        [SerializeField] List<Object> m_BindingKeys = new List<Object>();
        [SerializeField] List<Object> m_BindingValues = new List<Object>();
        [SerializeField] List<string> m_ExposedNames = new List<string>();
        [SerializeField] List<Object> m_ExposedValues = new List<Object>();

        PlayableGraph m_Graph;
        TimelinePlayable m_Timeline;
        double m_Time;
        PlayState m_State = PlayState.Paused;

        public double time { get { return m_Time; } }
        public PlayState state { get { return m_State; } }

        // Plays on Awake (Unity's playOnAwake default).
        void Awake()
        {
            Play();
        }

        // Builds the graph from the timeline (each track's mixer and each clip's playable) and starts it.
        public void Play()
        {
            if (m_Graph.IsValid())
            {
                m_State = PlayState.Playing;
                return;
            }
            var timeline = playableAsset as TimelineAsset;
            if (timeline == null) return;
            m_Graph = new PlayableGraph(new PlayableGraphData(this));
            var root = timeline.CreatePlayable(m_Graph, gameObject);
            m_Timeline = (TimelinePlayable)root.node.behaviour;
            m_State = PlayState.Playing;
            foreach (var node in m_Graph.data.nodes.ToArray())
            {
                if (node.behaviour != null) node.behaviour.OnGraphStart(new Playable(node));
            }
        }

        // Leaves the clips that play, stops and destroys the graph, and returns time to 0.
        public void Stop()
        {
            if (!m_Graph.IsValid()) return;
            m_Timeline.PauseAll();
            var nodes = m_Graph.data.nodes.ToArray();
            foreach (var node in nodes)
            {
                if (node.behaviour != null) node.behaviour.OnGraphStop(new Playable(node));
            }
            foreach (var node in nodes)
            {
                if (node.behaviour != null) node.behaviour.OnPlayableDestroy(new Playable(node));
            }
            m_Graph.data.destroyed = true;
            m_Graph = default(PlayableGraph);
            m_Timeline = null;
            m_State = PlayState.Paused;
            m_Time = 0d;
        }

        // Time runs by the scaled frame time times the root playable's speed (0 holds the timeline).
        void Update()
        {
            if (m_State != PlayState.Playing || !m_Graph.IsValid()) return;
            double previous = m_Time;
            m_Time += Time.deltaTime * m_Graph.GetRootPlayable(0).node.speed;
            m_Timeline.Evaluate(previous, m_Time, this);
            if (m_State == PlayState.Playing && m_Graph.IsValid() && m_Time >= m_Timeline.duration) Stop();
        }

        void OnDestroy()
        {
            Stop();
        }

        public Object GetGenericBinding(Object key)
        {
            int index = m_BindingKeys.IndexOf(key);
            return index < 0 || index >= m_BindingValues.Count ? null : m_BindingValues[index];
        }

        public void SetGenericBinding(Object key, Object value)
        {
            int index = m_BindingKeys.IndexOf(key);
            if (index < 0 || index >= m_BindingValues.Count)
            {
                if (index >= 0) m_BindingKeys.RemoveAt(index);
                m_BindingKeys.Add(key);
                m_BindingValues.Add(value);
            }
            else
            {
                m_BindingValues[index] = value;
            }
        }

        public Object GetReferenceValue(string id, out bool idValid)
        {
            int index = m_ExposedNames.IndexOf(id);
            idValid = index >= 0 && index < m_ExposedValues.Count;
            return idValid ? m_ExposedValues[index] : null;
        }
    }
}
