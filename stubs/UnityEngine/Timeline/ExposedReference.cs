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
        // The name under which the director keeps the object.
        public string exposedName;

        // null when the director keeps nothing under the name.
        public T Resolve(IExposedPropertyTable resolver)
        {
            return resolver?.GetReferenceValue(exposedName, out _) as T;
        }
    }
}
