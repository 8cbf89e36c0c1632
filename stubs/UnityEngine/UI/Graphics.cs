// Stand-in for UnityEngine.UI.Graphic, Text and Image (Unity is the host and is not rebuilt).
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter
    }

    public enum FontStyle
    {
        Normal, Bold, Italic
    }

    public enum HorizontalWrapMode
    {
        Wrap
    }
}

namespace UnityEngine.UI
{
    // Nothing is drawn: a graphic keeps what is set on it.
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        public bool raycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    // Sizes are estimated without a font: a character is fontSize/2 wide, a line fontSize*lineSpacing high.
    public class Text : MaskableGraphic, ILayoutElement
    {
        private static readonly Regex richTag = new Regex(@"</?(b|i|size|color|material|quad)(=[^>]*)?>");

        private string m_Text = string.Empty;
        public int fontSize = 14;
        public FontStyle fontStyle = FontStyle.Normal;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public float lineSpacing = 1f;
        public bool supportRichText = true;
        public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        private string[] Lines()
        {
            string s = supportRichText ? richTag.Replace(m_Text, string.Empty) : m_Text;
            return s.Length == 0 ? new string[0] : s.Split('\n');
        }

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * fontSize * 0.5f;
            }
        }

        // Lines are word-wrapped to the rect width when horizontalOverflow is Wrap.
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int perLine = horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f
                    ? Mathf.Max(1, (int)(width / (fontSize * 0.5f))) : int.MaxValue;
                int count = 0;
                foreach (string line in Lines())
                {
                    count += WrappedLines(line, perLine);
                }
                return count * fontSize * lineSpacing;
            }
        }

        private static int WrappedLines(string line, int perLine)
        {
            int lines = 1;
            int used = 0;
            foreach (string word in line.Split(' '))
            {
                int need = used == 0 ? word.Length : used + 1 + word.Length;
                if (need <= perLine || used == 0)
                {
                    used = need;
                }
                else
                {
                    lines++;
                    used = word.Length;
                }
                while (used > perLine)
                {
                    lines++;
                    used -= perLine;
                }
            }
            return lines;
        }

        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    public class Image : MaskableGraphic, ILayoutElement
    {
        public Sprite sprite;
        private Sprite m_OverrideSprite;
        public bool preserveAspect;

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
        }

        /// <summary>
        /// The preferred width and height here are the pixel size of the sprite's whole texture;
        /// Unity's Image uses the sprite's own rect divided by pixelsPerUnit, which differs for a
        /// sprite cut from an atlas.
        /// </summary>
        public virtual float preferredWidth
        {
            get { return overrideSprite != null ? overrideSprite.texture.width : 0f; }
        }

        public virtual float preferredHeight
        {
            get { return overrideSprite != null ? overrideSprite.texture.height : 0f; }
        }

        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
    }
}
