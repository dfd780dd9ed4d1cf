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
    public class JSONNumber : JSONNode
    {
        private double m_Data;

        public JSONNumber(double aData)
        {
            m_Data = aData;
        }

        public override JSONNodeType Tag { get { return JSONNodeType.Number; } }

        // Shortest text that reads back to the same double, always with '.' as the separator.
        public override string Value
        {
            get { return m_Data.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        }

        internal override double AsNumber
        {
            get { return m_Data; }
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.DoubleValue);
            aWriter.Write(m_Data);
        }

        // JSON has no NaN or infinity, so those are written as null.
        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            if (double.IsNaN(m_Data) || double.IsInfinity(m_Data))
                aSB.Append("null");
            else
                aSB.Append(Value);
        }
    } // End of JSONNumber
    #endif
} // End of namespace
