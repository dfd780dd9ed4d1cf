// Stand-in for Unity's UnityEngine.Timeline track attributes: TrackBindingType is read by the timeline's outputs; the others are editor hints.
using System;

namespace UnityEngine.Timeline
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;

        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }

    // The editor's colour for the track; nothing reads it.
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    // The clip asset type the editor allows on the track; nothing reads it.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public TrackClipTypeAttribute(Type clipClass) { }
    }

    // The editor's media group for the track; nothing reads it.
    [AttributeUsage(AttributeTargets.Class)]
    public class TrackMediaType : Attribute
    {
        public TrackMediaType(TimelineAsset.MediaType mt) { }
    }
}
