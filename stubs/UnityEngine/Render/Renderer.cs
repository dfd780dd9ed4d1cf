// Stand-in for Unity's Renderer, SpriteRenderer and SkinnedMeshRenderer: they keep their material, sprite and blend shape weights; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        // Not serialized, so a clone makes its own copy on first use, as in Unity.
        private bool m_OwnsMaterial;

        /// <summary>
        /// The first read gives this renderer its own copy of a shared material, so changes stay on
        /// this renderer; an assigned material is used as it is.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material != null && !m_OwnsMaterial)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    m_OwnsMaterial = true;
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_OwnsMaterial = true;
            }
        }

        /// <summary>The material as it is, with no copy made.</summary>
        public Material sharedMaterial { get { return m_Material; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        /// <summary>
        /// World-space box of the sprite: its own bounds times the transform's scale down the
        /// hierarchy, placed at the transform's position; rotation is ignored. Zero without a sprite.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 position = transform.position;
                if (sprite == null) return new Bounds(position, Vector3.zero);

                Vector3 scale = new Vector3(1, 1, 1);
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Vector3 s = t.localScale;
                    scale = new Vector3(scale.x * s.x, scale.y * s.y, scale.z * s.z);
                }
                Bounds local = sprite.bounds;
                return new Bounds(position + new Vector3(local.center.x * scale.x, local.center.y * scale.y, 0),
                    new Vector3(local.size.x * scale.x, local.size.y * scale.y, 0));
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        [SerializeField] private List<float> m_BlendShapeWeights = new List<float>();

        public float GetBlendShapeWeight(int index)
        {
            return index >= 0 && index < m_BlendShapeWeights.Count ? m_BlendShapeWeights[index] : 0f;
        }

        /// <summary>An index that the mesh does not have is ignored.</summary>
        public void SetBlendShapeWeight(int index, float value)
        {
            if (index < 0 || sharedMesh == null || index >= sharedMesh.blendShapeNames.Count) return;
            while (m_BlendShapeWeights.Count <= index) m_BlendShapeWeights.Add(0f);
            m_BlendShapeWeights[index] = value;
        }
    }
}
