// Stand-in for Unity's UnityEngine.Camera: keeps its settings and maps screen and world points with a plain perspective projection; nothing is drawn.
using System.Reflection;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture;

        // Unity picks the enabled camera tagged MainCamera; with no tags here it is the first enabled
        // camera of the loaded scenes.
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.enabled) return camera;
                return null;
            }
        }

        // The screen a camera draws to: its target texture when it has one, else the game screen.
        float PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        // Half the view's height and width at one unit in front of the camera.
        Vector2 HalfExtentAtUnitDistance()
        {
            float halfHeight = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = PixelHeight > 0f ? PixelWidth / PixelHeight : 1f;
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        // The camera looks along its transform's forward (+z), with its transform's up as screen up.
        // A point in camera space at depth 1 that a screen pixel shows.
        Vector3 ScreenToCameraDirection(Vector3 screen)
        {
            Vector2 half = HalfExtentAtUnitDistance();
            float nx = PixelWidth > 0f ? screen.x / PixelWidth * 2f - 1f : 0f;
            float ny = PixelHeight > 0f ? screen.y / PixelHeight * 2f - 1f : 0f;
            return new Vector3(nx * half.x, ny * half.y, 1f);
        }

        // The ray starts on the near plane and goes through the pixel.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = ScreenToCameraDirection(position);
            Quaternion rotation = transform.rotation;
            return new Ray(transform.position + rotation * (local * nearClipPlane), rotation * local);
        }

        // x and y in pixels from the bottom left, z the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtentAtUnitDistance();
            float depth = local.z != 0f ? local.z : 1e-6f;
            float nx = local.x / (depth * half.x), ny = local.y / (depth * half.y);
            return new Vector3((nx + 1f) * 0.5f * PixelWidth, (ny + 1f) * 0.5f * PixelHeight, local.z);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = ScreenToCameraDirection(position) * position.z;
            return transform.position + transform.rotation * local;
        }

        // Nothing is drawn; the scripts on the camera still get their OnPostRender call, as after a render.
        public void Render()
        {
            foreach (var component in GetComponents<Behaviour>())
            {
                if (component == null || !component.enabled) continue;
                MethodInfo method = component.GetType().GetMethod("OnPostRender",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
                if (method != null) method.Invoke(component, null);
            }
        }
    }
}
