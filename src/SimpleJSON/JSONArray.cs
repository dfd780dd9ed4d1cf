#region imports
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
#endregion
namespace SimpleJSON
{
    #if UNITY_EDITOR || UNITY_4_5_OR_NEWER || UNITY_5 || UNITY_5_3 || UNITY_5_3_OR_NEWER
    public class JSONArray : JSONNode, IEnumerable
    {
        private List<JSONNode> m_List = new List<JSONNode>();
        public override JSONNodeType Tag { get { return JSONNodeType.Array; } }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return null;
                return m_List[aIndex];
            }
            set
            {
                if (value == null)
                    value = new JSONNull();
                if (aIndex < 0 || aIndex >= m_List.Count)
                    m_List.Add(value);
                else
                    m_List[aIndex] = value;
            }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        // An array has no keys: the key is ignored and the item goes to the end.
        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null)
                aItem = new JSONNull();
            m_List.Add(aItem);
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (JSONNode N in m_List)
                    yield return N;
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (JSONNode N in m_List)
                yield return N;
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Array);
            aWriter.Write(m_List.Count);
            foreach (JSONNode N in m_List)
                N.Serialize(aWriter);
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('[');
            bool first = true;
            foreach (JSONNode N in m_List)
            {
                if (!first)
                    aSB.Append(',');
                first = false;
                if (aMode == JSONTextMode.Indent)
                    aSB.AppendLine().Append(' ', aIndent + aIndentInc);
                N.WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (aMode == JSONTextMode.Indent && m_List.Count > 0)
                aSB.AppendLine().Append(' ', aIndent);
            aSB.Append(']');
        }
    } // End of JSONArray
    #endif
} // End of namespace
