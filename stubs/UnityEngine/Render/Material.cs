// Stand-in for Unity's UnityEngine.Material: keeps its texture, tiling and float properties; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        // The blank placeholder the Resources loader creates.
        public Material()
        {
        }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[name] = value;
        }
    }
}
