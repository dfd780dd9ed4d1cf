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
using System.Linq;
using System.Collections;
using System.Collections.Generic;
#endregion
namespace SimpleJSON
{
    #if UNITY_EDITOR || UNITY_4_5_OR_NEWER || UNITY_5 || UNITY_5_3 || UNITY_5_3_OR_NEWER
    public class JSONObject : JSONNode, IEnumerable
    {
        public bool inline = false;

        public JSONObject() { }

        private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        public override JSONNodeType Tag { get { return JSONNodeType.Object; } }
        public override bool IsObject { get { return true; } }

        public override JSONNode this[string aKey]
        {
            get
            {
                if (m_Dict.ContainsKey(aKey))
                    return m_Dict[aKey];
                else
                    return new JSONLazyCreator(this, aKey);
            }
            set
            {
                if (value == null)
                    value = new JSONNull();
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = value;
                else
                    m_Dict.Add(aKey, value);
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return null;
                return m_Dict.ElementAt(aIndex).Value;
            }
            set
            {
                if (value == null)
                    value = new JSONNull();
                if (aIndex < 0 || aIndex >= m_Dict.Count)
                    return;
                string key = m_Dict.ElementAt(aIndex).Key;
                m_Dict[key] = value;
            }
        }

        public override int Count
        {
            get { return m_Dict.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aItem == null)
                aItem = new JSONNull();

            if (!String.IsNullOrEmpty(aKey))
            {
                if (m_Dict.ContainsKey(aKey))
                    m_Dict[aKey] = aItem;
                else
                    m_Dict.Add(aKey, aItem);
            }
            else
                m_Dict.Add(Guid.NewGuid().ToString(), aItem);
        }

        public override JSONNode Remove(string aKey)
        {
            if (!m_Dict.ContainsKey(aKey))
                return null;
            JSONNode tmp = m_Dict[aKey];
            m_Dict.Remove(aKey);
            return tmp;
        }
        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= m_Dict.Count)
                return null;
            var item = m_Dict.ElementAt(aIndex);
            m_Dict.Remove(item.Key);
            return item.Value;
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            try
            {
                var item = m_Dict.Where(k => k.Value == aNode).First();
                m_Dict.Remove(item.Key);
                return aNode;
            }
            catch
            {
                return null;
            }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                    yield return N.Value;
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<string, JSONNode> N in m_Dict)
                yield return N;
        }

        public override void Serialize(System.IO.BinaryWriter aWriter)
        {
            aWriter.Write((byte)JSONBinaryTag.Class);
            aWriter.Write((int)m_Dict.Count);

            foreach (string K in m_Dict.Keys)
            {
                aWriter.Write(K);
                m_Dict[K].Serialize(aWriter);
            }
        }

        internal override void WriteToStringBuilder(StringBuilder aSB, int aIndent, int aIndentInc, JSONTextMode aMode)
        {
            aSB.Append('{');
            bool first = true;
            if (inline)
                aMode = JSONTextMode.Compact;
            foreach (var k in m_Dict)
            {
                if (!first)
                    aSB.Append(',');
                first = false;
                if (aMode == JSONTextMode.Indent)
                    aSB.AppendLine();
                if (aMode == JSONTextMode.Indent)
                    aSB.Append(' ', aIndent + aIndentInc);
                aSB.Append('\"').Append(Escape(k.Key)).Append('\"');
                if (aMode == JSONTextMode.Compact)
                    aSB.Append(':');
                else
                    aSB.Append(" : ");
                k.Value.WriteToStringBuilder(aSB, aIndent + aIndentInc, aIndentInc, aMode);
            }
            if (aMode == JSONTextMode.Indent)
                aSB.AppendLine().Append(' ', aIndent);
            aSB.Append('}');
        }
    } // End of JSONObject

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
        
        /// <summary>
        /// Utility method to convert a JSONNode into a Unity Vector3
        /// </summary>
        public static Vector3 ObjectToVector3(JSONObject aObject)
        {
            if( aObject["x"].IsNumber && aObject["y"].IsNumber && aObject["z"].IsNumber)
            {
                return new Vector3( aObject["x"].AsFloat, aObject["y"].AsFloat, aObject["z"].AsFloat );
            }
            else
            {
                return Vector3.zero;
            }
        }

        /// <summary>
        /// Utility method to convert a Unity Vector3 into a JSONNode
        /// </summary>
        public static JSONObject Vector3ToObject(Vector3 aVector)
        {
            JSONObject vectorObject = new JSONObject();
            vectorObject.Add( "x", new JSONNumber( aVector.x ) );
            vectorObject.Add( "y", new JSONNumber( aVector.y ) );
            vectorObject.Add( "z", new JSONNumber( aVector.z ) );
            return vectorObject;
        }

        /// <summary>
        /// Utility method to convert a JSONNode into a Unity Vector2
        /// </summary>
        public static Vector2 ObjectToVector2(JSONObject aObject)
        {
            if( aObject["x"].IsNumber && aObject["y"].IsNumber)
            {
                return new Vector2( aObject["x"].AsFloat, aObject["y"].AsFloat );
            }
            else
            {
                return Vector2.zero;
            }
        }

        /// <summary>
        /// Utility method to convert a Unity Vector2 into a JSONNode
        /// </summary>
        public static JSONObject Vector2ToObject(Vector2 aVector)
        {
            JSONObject vectorObject = new JSONObject();
            vectorObject.Add( "x", new JSONNumber( aVector.x ) );
            vectorObject.Add( "y", new JSONNumber( aVector.y ) );
            return vectorObject;
        }

        /// <summary>
        /// Utility method to convert a JSONNode into a Unity Animation Curve
        /// </summary>
        public static AnimationCurve ObjectToAnimationCurve(JSONObject aObject)
        {
            AnimationCurve curve = new AnimationCurve();
            
            foreach( JSONObject keyframeObject in aObject["keys"].AsArray )
            {
                float time = keyframeObject["t"].AsFloat;
                float value = keyframeObject["v"].AsFloat;
                float tIn = keyframeObject["i"].AsFloat;
                float tOut = keyframeObject["o"].AsFloat;

                
                curve.AddKey( new Keyframe( time, value, tIn, tOut ) );
            }

            curve.postWrapMode = (WrapMode)aObject["postWrap"].AsInt;
            curve.preWrapMode = (WrapMode)aObject["preWrap"].AsInt;
            return curve;
        }

        /// <summary>
        /// Utility method to convert a Unity Animation Curve into a JSONNode
        /// </summary>
        public static JSONObject AnimationCurveToObject(AnimationCurve curve)
        {
            JSONObject animationCurveObject = new JSONObject();
            JSONArray keyframeArray = new JSONArray();
            animationCurveObject.Add( "keys", keyframeArray );

            foreach( Keyframe keyframe in curve.keys )
            {
                JSONObject keyframeObject = new JSONObject();
                keyframeObject.Add( "t", new JSONNumber( keyframe.time ) );
                keyframeObject.Add( "v", new JSONNumber( keyframe.value ) );
                keyframeObject.Add( "i", new JSONNumber( keyframe.inTangent ) );
                keyframeObject.Add( "o", new JSONNumber( keyframe.outTangent ) );
                keyframeArray.Add( keyframeObject );
            }

            animationCurveObject.Add( "postWrap", new JSONNumber( (float)curve.postWrapMode ) );
            animationCurveObject.Add( "preWrap", new JSONNumber( (float)curve.preWrapMode ) ) ;
            return animationCurveObject;
        }
    }
    #endif
} // End of namespace
