// Stand-in for Unity's UnityEngine.TextGenerator and TextGenerationSettings: measures text without font data.
// A glyph is taken as half the font size wide and a line as fontSize * lineSpacing high.
using System;

namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public Vector2 generationExtents;
    }

    public sealed class TextGenerator
    {
        // Width of the longest line, without wrapping (Unity measures preferred width with overflow).
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float widest = 0f;
            foreach (string line in Lines(str)) widest = Math.Max(widest, line.Length * GlyphWidth(settings));
            return widest;
        }

        // Height of the lines, word-wrapped at the settings' width when it is above zero.
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            float glyph = GlyphWidth(settings), maxWidth = settings.generationExtents.x;
            int lines = 0;
            foreach (string line in Lines(str))
            {
                lines++;
                if (maxWidth <= 0f) continue;
                float x = 0f;
                foreach (string word in line.Split(' '))
                {
                    float w = word.Length * glyph;
                    if (x > 0f && x + glyph + w > maxWidth) { lines++; x = w; }
                    else x += (x > 0f ? glyph : 0f) + w;
                    // A word wider than the box breaks over as many lines as it fills.
                    while (x > maxWidth && maxWidth >= glyph) { lines++; x -= (float)Math.Floor(maxWidth / glyph) * glyph; }
                }
            }
            return lines * settings.fontSize * settings.lineSpacing;
        }

        static float GlyphWidth(TextGenerationSettings settings)
        {
            return settings.fontSize * 0.5f;
        }

        static string[] Lines(string str)
        {
            return (str ?? "").Replace("\r\n", "\n").Split('\n');
        }
    }
}
