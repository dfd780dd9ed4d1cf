// Stand-in for Unity's UnityEngine.Mesh: only the names of its blend shapes; no geometry.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public List<string> blendShapeNames = new List<string>();

        public int blendShapeCount => blendShapeNames.Count;

        public int GetBlendShapeIndex(string blendShapeName)
        {
            return blendShapeNames.IndexOf(blendShapeName);
        }

        public string GetBlendShapeName(int shapeIndex)
        {
            return blendShapeNames[shapeIndex];
        }
    }
}
