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
    /// <summary>
    /// Stands for a key that its object lacks. It reads as null ("", 0, false, no children) and
    /// adds itself to the object as soon as something is assigned to it or added to it, or when
    /// it is asked for as an array or object.
    /// </summary>
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode m_Node;
        private string m_Key;
        private JSONNode m_Made;

        public JSONLazyCreator(JSONNode aNode, string aKey)
        {
            m_Node = aNode;
            m_Key = aKey;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.None; } }

        private JSONNode Make(JSONNode aContainer)
        {
            if (ReferenceEquals(m_Made, null))
            {
                m_Made = aContainer;
                m_Node[m_Key] = aContainer;
            }
            return m_Made;
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                if (ReferenceEquals(m_Made, null))
                    return new JSONLazyCreator(this, aKey);
                return m_Made[aKey];
            }
            set
            {
                Make(new JSONObject())[aKey] = value;
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            Make(new JSONObject()).Add(aKey, aItem);
        }

        public override void Add(JSONNode aItem)
        {
            Make(new JSONArray()).Add(aItem);
        }

        public override JSONArray AsArray
        {
            get { return Make(new JSONArray()).AsArray; }
        }

        public override JSONObject AsObject
        {
            get { return Make(new JSONObject()).AsObject; }
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.NullValue);
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append("null");
        }
    } // End of JSONLazyCreator
    #endif
} // End of namespace
