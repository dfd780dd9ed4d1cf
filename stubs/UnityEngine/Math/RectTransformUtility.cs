// Stand-in for Unity's UnityEngine.RectTransformUtility: screen points onto a RectTransform's plane; with no camera the screen is the canvas (1 unit = 1 pixel).
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // With no camera (Screen Space Overlay) the ray starts 100 units before the screen point and looks along +z.
        static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        // Where the screen point's ray meets the rect's plane; false when the ray runs parallel to it or the plane is behind.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 normal = rect.rotation * Vector3.back;
            float facing = Vector3.Dot(ray.direction, normal);
            if (System.Math.Abs(facing) < 1e-6f) return false;
            float enter = Vector3.Dot(rect.position - ray.origin, normal) / facing;
            if (enter <= 0f) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        // The same point in the rect's local space (relative to its pivot).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 worldPoint;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out worldPoint)) return false;
            localPoint = Matrix4x4.LocalToWorld(rect).inverse.MultiplyPoint3x4(worldPoint);
            return true;
        }
    }
}
