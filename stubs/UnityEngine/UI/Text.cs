// Stand-in for Unity's UnityEngine.UI.Text: keeps its string and size; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private float m_LineSpacing = 1f;

        // null reads back as an empty string, as in Unity.
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        // The settings a TextGenerator measures this text with, laid out in a box of the given size.
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { fontSize = m_FontSize, lineSpacing = m_LineSpacing, generationExtents = extents };
        }
    }
}
