#if UNITY_4_5_OR_NEWER || UNITY_5 || UNITY_5_3 || UNITY_5_3_OR_NEWER
#define USE_UnityEngine
#endif

#if USE_UnityEngine
using UnityEngine;
#endif
#region imports
using System;
using System.Text;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
#endregion
namespace SimpleJSON
{
    #if UNITY_EDITOR || UNITY_4_5_OR_NEWER || UNITY_5 || UNITY_5_3 || UNITY_5_3_OR_NEWER
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }

    public enum JSONTextMode
    {
        Compact,
        Indent
    }

    public enum JSONBinaryTag
    {
        Array = 1,
        Class = 2,
        Value = 3,
        DoubleValue = 4,
        BoolValue = 5,
        NullValue = 6,
    }

    /// <summary>
    /// Base of every JSON value. Reading a key that an object lacks gives a JSONLazyCreator, which
    /// reads as null, "" or 0 and becomes real once something is assigned to it.
    /// </summary>
    public abstract class JSONNode
    {
        #region common interface

        public abstract JSONNodeType Tag { get; }

        public virtual JSONNode this[int aIndex] { get { return null; } set { } }

        public virtual JSONNode this[string aKey] { get { return null; } set { } }

        public virtual string Value { get { return ""; } }

        public virtual int Count { get { return 0; } }

        public virtual bool IsNumber { get { return Tag == JSONNodeType.Number; } }
        public virtual bool IsString { get { return Tag == JSONNodeType.String; } }
        public virtual bool IsNull { get { return Tag == JSONNodeType.NullValue || Tag == JSONNodeType.None; } }
        public virtual bool IsArray { get { return Tag == JSONNodeType.Array; } }
        public virtual bool IsObject { get { return Tag == JSONNodeType.Object; } }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public virtual void Add(JSONNode aItem)
        {
            Add("", aItem);
        }

        public virtual JSONNode Remove(string aKey)
        {
            return null;
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode aNode)
        {
            return null;
        }

        public virtual IEnumerable<JSONNode> Children
        {
            get
            {
                yield break;
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteToStringBuilder(sb, 0, 0, JSONTextMode.Compact);
            return sb.ToString();
        }

        internal abstract void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode);

        public abstract void Serialize(BinaryWriter aWriter);

        #endregion common interface

        #region typecasting properties

        internal virtual double AsNumber
        {
            get
            {
                double v;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                    return v;
                return 0.0;
            }
        }

        public virtual int AsInt
        {
            get { return (int)AsNumber; }
        }

        public virtual float AsFloat
        {
            get { return (float)AsNumber; }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                if (bool.TryParse(Value, out v))
                    return v;
                return AsNumber != 0.0;
            }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual JSONObject AsObject
        {
            get { return this as JSONObject; }
        }

        #endregion typecasting properties

        #region operators

        public static implicit operator JSONNode(string s)
        {
            if (s == null)
                return new JSONNull();
            return new JSONString(s);
        }

        public static implicit operator string(JSONNode d)
        {
            if (IsNullLike(d))
                return null;
            return d.Value;
        }

        public static implicit operator float(JSONNode d)
        {
            if (IsNullLike(d))
                return 0f;
            return d.AsFloat;
        }

        // Null, JSONNull and a lazy creator are all equal to null. A string is compared with the
        // value of a string, number or boolean; two such values are equal when tag and value are;
        // arrays and objects are equal only to themselves.
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = IsNullLike(a);
            bool bNull = IsNullLike(b);
            if (aNull || bNull)
                return aNull && bNull;
            string s = b as string;
            if (s != null)
                return a.IsPlainValue && a.Value == s;
            JSONNode n = b as JSONNode;
            if (ReferenceEquals(n, null))
                return false;
            return a.IsPlainValue && a.Tag == n.Tag && a.Value == n.Value;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            if (IsNullLike(this))
                return 0;
            if (IsPlainValue)
                return Value.GetHashCode() ^ (int)Tag;
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        private static bool IsNullLike(object aObject)
        {
            return ReferenceEquals(aObject, null) || aObject is JSONNull || aObject is JSONLazyCreator;
        }

        private bool IsPlainValue
        {
            get { return Tag == JSONNodeType.String || Tag == JSONNodeType.Number || Tag == JSONNodeType.Boolean; }
        }

        #endregion operators

        #region writing

        internal static string Escape(string aText)
        {
            StringBuilder sb = new StringBuilder(aText.Length + 2);
            foreach (char c in aText)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("X4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        #endregion writing

        #region parsing

        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null)
                throw new ArgumentNullException("aJSON");
            int pos = 0;
            JSONNode result = ParseElement(aJSON, ref pos);
            SkipWhitespace(aJSON, ref pos);
            if (pos < aJSON.Length)
                throw ParseError(pos, "unexpected text after the value");
            return result;
        }

        public static JSONNode LoadFromFile(string aFileName)
        {
            return Parse(File.ReadAllText(aFileName));
        }

#if USE_UnityEngine
        public static JSONNode LoadFromTextAsset(TextAsset aTextAsset)
        {
            return Parse(aTextAsset.text);
        }
#endif

        private static JSONNode ParseElement(string aJSON, ref int aPos)
        {
            SkipWhitespace(aJSON, ref aPos);
            if (aPos >= aJSON.Length)
                throw ParseError(aPos, "value expected");
            char c = aJSON[aPos];
            switch (c)
            {
                case '{':
                    return ParseObject(aJSON, ref aPos);
                case '[':
                    return ParseArray(aJSON, ref aPos);
                case '\"':
                    return new JSONString(ParseString(aJSON, ref aPos));
                case 't':
                    ExpectWord(aJSON, ref aPos, "true");
                    return new JSONBool(true);
                case 'f':
                    ExpectWord(aJSON, ref aPos, "false");
                    return new JSONBool(false);
                case 'n':
                    ExpectWord(aJSON, ref aPos, "null");
                    return new JSONNull();
                default:
                    if (c == '-' || (c >= '0' && c <= '9'))
                        return ParseNumber(aJSON, ref aPos);
                    throw ParseError(aPos, "unexpected character '" + c + "'");
            }
        }

        private static JSONObject ParseObject(string aJSON, ref int aPos)
        {
            JSONObject obj = new JSONObject();
            aPos++; // '{'
            SkipWhitespace(aJSON, ref aPos);
            if (aPos < aJSON.Length && aJSON[aPos] == '}')
            {
                aPos++;
                return obj;
            }
            while (true)
            {
                SkipWhitespace(aJSON, ref aPos);
                if (aPos >= aJSON.Length || aJSON[aPos] != '\"')
                    throw ParseError(aPos, "key string expected");
                string key = ParseString(aJSON, ref aPos);
                SkipWhitespace(aJSON, ref aPos);
                if (aPos >= aJSON.Length || aJSON[aPos] != ':')
                    throw ParseError(aPos, "':' expected");
                aPos++;
                // The indexer keeps an empty key as it is and lets a repeated key replace the first.
                obj[key] = ParseElement(aJSON, ref aPos);
                SkipWhitespace(aJSON, ref aPos);
                if (aPos >= aJSON.Length)
                    throw ParseError(aPos, "'}' expected");
                char c = aJSON[aPos++];
                if (c == '}')
                    return obj;
                if (c != ',')
                    throw ParseError(aPos - 1, "',' or '}' expected");
            }
        }

        private static JSONArray ParseArray(string aJSON, ref int aPos)
        {
            JSONArray array = new JSONArray();
            aPos++; // '['
            SkipWhitespace(aJSON, ref aPos);
            if (aPos < aJSON.Length && aJSON[aPos] == ']')
            {
                aPos++;
                return array;
            }
            while (true)
            {
                array.Add(ParseElement(aJSON, ref aPos));
                SkipWhitespace(aJSON, ref aPos);
                if (aPos >= aJSON.Length)
                    throw ParseError(aPos, "']' expected");
                char c = aJSON[aPos++];
                if (c == ']')
                    return array;
                if (c != ',')
                    throw ParseError(aPos - 1, "',' or ']' expected");
            }
        }

        private static string ParseString(string aJSON, ref int aPos)
        {
            int start = aPos;
            aPos++; // opening quote
            StringBuilder sb = new StringBuilder();
            while (aPos < aJSON.Length)
            {
                char c = aJSON[aPos++];
                if (c == '\"')
                    return sb.ToString();
                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }
                if (aPos >= aJSON.Length)
                    break;
                char e = aJSON[aPos++];
                switch (e)
                {
                    case '\"': sb.Append('\"'); break;
                    case '\\': sb.Append('\\'); break;
                    case '/': sb.Append('/'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        int code;
                        if (aPos + 4 > aJSON.Length || !int.TryParse(aJSON.Substring(aPos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
                            throw ParseError(aPos - 2, "bad \\u escape");
                        sb.Append((char)code);
                        aPos += 4;
                        break;
                    default:
                        throw ParseError(aPos - 2, "bad escape '\\" + e + "'");
                }
            }
            throw ParseError(start, "unterminated string");
        }

        private static JSONNumber ParseNumber(string aJSON, ref int aPos)
        {
            int start = aPos;
            if (aJSON[aPos] == '-')
                aPos++;
            int digits = SkipDigits(aJSON, ref aPos);
            if (digits == 0)
                throw ParseError(start, "digit expected");
            if (aPos < aJSON.Length && aJSON[aPos] == '.')
            {
                aPos++;
                if (SkipDigits(aJSON, ref aPos) == 0)
                    throw ParseError(aPos, "digit expected after '.'");
            }
            if (aPos < aJSON.Length && (aJSON[aPos] == 'e' || aJSON[aPos] == 'E'))
            {
                aPos++;
                if (aPos < aJSON.Length && (aJSON[aPos] == '+' || aJSON[aPos] == '-'))
                    aPos++;
                if (SkipDigits(aJSON, ref aPos) == 0)
                    throw ParseError(aPos, "digit expected in exponent");
            }
            string text = aJSON.Substring(start, aPos - start);
            return new JSONNumber(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private static int SkipDigits(string aJSON, ref int aPos)
        {
            int start = aPos;
            while (aPos < aJSON.Length && aJSON[aPos] >= '0' && aJSON[aPos] <= '9')
                aPos++;
            return aPos - start;
        }

        private static void ExpectWord(string aJSON, ref int aPos, string aWord)
        {
            if (string.CompareOrdinal(aJSON, aPos, aWord, 0, aWord.Length) != 0)
                throw ParseError(aPos, "'" + aWord + "' expected");
            aPos += aWord.Length;
        }

        private static void SkipWhitespace(string aJSON, ref int aPos)
        {
            while (aPos < aJSON.Length && char.IsWhiteSpace(aJSON[aPos]))
                aPos++;
        }

        private static Exception ParseError(int aPos, string aMessage)
        {
            return new FormatException("JSON Parse: " + aMessage + " at position " + aPos);
        }

        #endregion parsing
    } // End of JSONNode
    #endif
} // End of namespace
