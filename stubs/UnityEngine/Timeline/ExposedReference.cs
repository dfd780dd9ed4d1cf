// Stand-in for Unity's UnityEngine.ExposedReference<T> and IExposedPropertyTable: a named reference resolved by the PlayableDirector.
using System;

namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(string id, out bool idValid);
    }

    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        // The name under which the director keeps the object; defaultValue is used when the director has none.
        public string exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null && !string.IsNullOrEmpty(exposedName))
            {
                bool valid;
                var value = resolver.GetReferenceValue(exposedName, out valid);
                if (valid) return value as T;
            }
            return defaultValue as T;
        }
    }
}
