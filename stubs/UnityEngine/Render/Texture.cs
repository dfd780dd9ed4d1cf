// Stand-in for Unity's Texture, Texture2D, RenderTexture and RenderTextureFormat: sizes and pixels are kept; nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        // A blank placeholder is 100 pixels square unless its asset says otherwise.
        public int width = 100;
        public int height = 100;
    }

    public class Texture2D : Texture
    {
        private Color[] m_Pixels;

        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        private Color[] Pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != width * height)
                    m_Pixels = new Color[width * height];
                return m_Pixels;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])Pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            System.Array.Copy(colors, Pixels, System.Math.Min(colors.Length, Pixels.Length));
        }

        /// <summary>
        /// Copies a block of the active render texture to (destX, destY). Nothing is ever drawn into
        /// a render texture here, so the copied pixels are blank (all zero).
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Color[] pixels = Pixels;
            int w = Mathf.RoundToInt(source.size.x);
            int h = Mathf.RoundToInt(source.size.y);
            for (int y = destY; y < destY + h && y < height; y++)
                for (int x = destX; x < destX + w && x < width; x++)
                    if (x >= 0 && y >= 0)
                        pixels[x + y * width] = new Color(0, 0, 0, 0);
        }

        // Uploads to the graphics card in Unity; the pixels here are already where they are read.
        public void Apply()
        {
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        // Depth and format matter only to a graphics card; the size is kept.
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        // Allocates the texture on the graphics card in Unity; there is nothing to allocate here.
        public bool Create()
        {
            return true;
        }
    }
}
