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
    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }

        public override string Value
        {
            get { return "null"; }
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.NullValue);
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append("null");
        }
    } // End of JSONNull
    #endif
} // End of namespace
