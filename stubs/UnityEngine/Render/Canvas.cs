// Stand-in for Unity's Canvas, RenderMode and CanvasRenderer: they keep their values; nothing is drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float planeDistance = 100f;
        // Set by a CanvasScaler in Unity; 1 means one canvas unit per screen pixel.
        public float scaleFactor = 1f;
    }

    public class CanvasRenderer : Component
    {
    }
}
