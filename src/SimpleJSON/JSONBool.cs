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
    public class JSONBool : JSONNode
    {
        private bool m_Data;

        public JSONBool(bool aData)
        {
            m_Data = aData;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }

        public override string Value
        {
            get { return m_Data ? "true" : "false"; }
        }

        public override bool AsBool
        {
            get { return m_Data; }
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.BoolValue);
            aWriter.Write(m_Data);
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append(Value);
        }
    } // End of JSONBool
    #endif
} // End of namespace
