/*
 * Blurs the scene beyond a chosen distance and shows it behind sharp nearer geometry. Blur splits
 * the depth range between the main camera and this one, then renders this camera into a render
 * texture at 30% of screen size. The OnPostRender that follows copies that texture into a
 * Texture2D, blurs a Color array on the CPU and writes the result back. A full-screen RawImage
 * displays the result on a canvas placed at the same distance in front of the main camera. The avg
 * fields and blurPixelCount hold per-pixel sums that the blur helpers share.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlurCamera : MonoBehaviour
{
    public static BlurCamera Current;
    
    private RenderTexture m_BlurRenderTexture;
    private Camera m_Camera;
    private Canvas m_Canvas;
    private RawImage m_RawImage;
    private Texture2D m_BlurTexture;
    private Color[] m_RenderColors;

    private int m_BlurAmount;

    public void Awake()
    {
        Current = this;
    }

    public void Update()
    {
        if( Input.GetKeyDown( KeyCode.Space ) )
        {
            Blur( 13, 2 );
        }
    }

    public void Init()
    {
        // Init builds everything on the first call only; m_Canvas doubles as the built-already
        // flag, so later calls return at once.
        if( m_Canvas == null )
        {
            m_Camera = GetComponent<Camera>();
 
            m_Canvas = new GameObject( "BlurCanvas", new System.Type[] { typeof( RectTransform ), typeof( Canvas ), typeof( CanvasScaler ) } ).GetComponent<Canvas>();
            m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;
            // In ScreenSpaceCamera mode the main camera draws the canvas at planeDistance, which
            // Blur sets equal to this camera's near plane.
            m_Canvas.worldCamera = Level.Current.MainCamera;

            m_RawImage = new GameObject( "BlurImage", new System.Type[] { typeof( RectTransform ), typeof( CanvasRenderer ), typeof( RawImage ) } ).GetComponent<RawImage>();
            m_RawImage.transform.parent = m_Canvas.transform;
            m_RawImage.rectTransform.anchorMin = new Vector2( 0, 0 );
            m_RawImage.rectTransform.anchorMax = new Vector2( 1, 1 );
            m_RawImage.rectTransform.localScale = new Vector3(1, 1, 1);
            m_RawImage.rectTransform.offsetMin = new Vector2();
            m_RawImage.rectTransform.offsetMax = new Vector2();
            
            m_RawImage.rectTransform.localPosition = new Vector2();

            // Rendering at 30% of the screen cuts the per-pixel CPU blur cost; for example,
            // 1920x1080 gives 576x324.
            m_BlurRenderTexture = new RenderTexture( Mathf.RoundToInt( Screen.width * 0.3f ), Mathf.RoundToInt( Screen.height * 0.3f ), 0, RenderTextureFormat.ARGB32 );
            m_BlurRenderTexture.Create();

            m_Camera.targetTexture = m_BlurRenderTexture;

            m_BlurTexture = new Texture2D( m_BlurRenderTexture.width, m_BlurRenderTexture.height );
            m_RawImage.texture = m_BlurTexture;
			m_RawImage.gameObject.SetActive( false );
        }
    }

    public void Blur( float planeDistance, int blurAmount )
    {
        Init();
        // This camera draws only from planeDistance outward, while the main camera's far plane is
        // set 0.1 past it, so the two views meet at that plane. The main camera keeps this far
        // plane after Blur returns.
        m_Camera.nearClipPlane = planeDistance;
        m_Camera.fieldOfView = Level.Current.MainCamera.fieldOfView;

        m_Canvas.planeDistance = planeDistance;

        m_BlurAmount = blurAmount;
        
        Level.Current.MainCamera.farClipPlane = planeDistance + 0.1f;
        m_Camera.Render();
    }

    public void OnPostRender()
    {
        // ReadPixels copies from the active render target, so the render texture is bound for the
        // copy and unbound afterwards.
        RenderTexture.active = m_BlurRenderTexture;
        m_BlurTexture.ReadPixels( new Rect( 0, 0, m_BlurRenderTexture.width, m_BlurRenderTexture.height ), 0, 0 );
        m_BlurTexture.Apply();
        RenderTexture.active = null;

        m_RawImage.gameObject.SetActive( true );

        m_RenderColors = m_BlurTexture.GetPixels();

        FastBlur( m_BlurAmount, 2 );

        m_BlurTexture.SetPixels( m_RenderColors );
        m_BlurTexture.Apply();
    }

    private void FastBlur( int radius, int iterations )
    {
        for( int i = 0; i < iterations; i++ )
        {
            //Apply a radius on the horizontal line
            BlurPass( radius, true ); 
            //Apply a radius on the vertical line
            BlurPass( radius, false );
        }        
    }

    private float avgR, avgG, avgB, avgA;
    private float blurPixelCount;

    private void AddPixel( Color pixel )
    {
        avgR += pixel.r;
        avgG += pixel.g;
        avgB += pixel.b;
        blurPixelCount++;
    }

    private void ResetPixel()
    {
        avgR = 0f;
        avgG = 0f;
        avgB = 0f;
        blurPixelCount = 0;
    }

    private void CalcPixel()
    {
        avgR /= blurPixelCount;
        avgG /= blurPixelCount;
        avgB /= blurPixelCount;
    }

    /// <summary>
    /// Each output pixel gets the mean RGB of a window along one axis, with alpha forced to 1. The
    /// window runs forward from j for up to blurSize samples, then backward from j again while the
    /// index is above 0, so j itself counts twice: with blurSize 2 and j 5 the samples are 4, 5, 5
    /// and 6, divided by 4. The write loop stores the mean at j..j+blurSize-1, but later j values
    /// overwrite those, so each pixel keeps the mean of the window that starts at its own index.
    /// </summary>
    private void BlurPass( int blurSize, bool horizontal )
    {
        int w = m_BlurTexture.width;
        int h = m_BlurTexture.height;

        Color[] newRenderColors = new Color[w * h];

        if( horizontal == true )
        {
            for( int i = 0; i < h; i++ )
            {
                for( int j = 0; j < w; j++ )
                {
                    ResetPixel();
                    for( int x = j; x < j + blurSize && x < w; x++ )
                    {
                        AddPixel( m_RenderColors[x + i * w] );
                    }
                    for( int x = j; x > j - blurSize && x > 0; x-- )
                    {
                        AddPixel( m_RenderColors[x + i * w] );
                    }
                    CalcPixel();
                    for( int x = j; x < j + blurSize && x < w; x++ )
                    {
                        newRenderColors[x + i * w] = new Color( avgR, avgG, avgB, 1.0f );
                    }
                }
            }
        }
        else
        {
            for( int i = 0; i < w; i++ )
            {

                for( int j = 0; j < h; j++ )
                {
                    ResetPixel();
                    for( int y = j; y < j + blurSize && y < h; y++ )
                    {
                        AddPixel( m_RenderColors[i + y * w] );
                    }
                    for( int y = j; y > j - blurSize && y > 0; y-- )
                    {
                        AddPixel( m_RenderColors[i + y * w] );
                    }
                    CalcPixel();
                    for( int y = j; y < j + blurSize && y < h; y++ )
                    {
                        newRenderColors[i + y * w] = new Color( avgR, avgG, avgB, 1.0f );
                    }
                }
            }
        }
        m_RenderColors = newRenderColors;
    }
}
