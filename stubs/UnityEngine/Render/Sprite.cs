// Stand-in for Unity's UnityEngine.Sprite: a blank placeholder that keeps its texture, rectangle and pivot; nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture;
        // A blank placeholder is 100 pixels square unless its asset or Create says otherwise.
        public Rect rect = new Rect(0, 0, 100, 100);
        // In pixels from the rectangle's bottom-left corner, as Unity keeps it.
        public Vector2 pivot = new Vector2(50, 50);

        /// <summary>
        /// The sprite's box in its own units (Unity's default 100 pixels per unit), centred relative to the
        /// pivot; flat, so its depth is zero.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector2 size = rect.size;
                const float unit = 0.01f;
                return new Bounds(new Vector3((size.x * 0.5f - pivot.x) * unit, (size.y * 0.5f - pivot.y) * unit, 0),
                    new Vector3(size.x * unit, size.y * unit, 0));
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Vector2 size = rect.size;
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * size.x, pivot.y * size.y)
            };
        }
    }
}
