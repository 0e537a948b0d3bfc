/*
 * Stores a family, size and style once and returns a newly built Font from them on every GetFont
 * call, so each caller gets its own instance.
 */
using System.Drawing;

namespace gui
{
    public class FontCreator
    {
        protected FontFamily Family;
        protected float Size;
        protected FontStyle Style;

        public FontCreator(FontFamily Family, float Size, FontStyle Style)
        {
            this.Family = Family;
            this.Size = Size;
            this.Style = Style;
        }

        public Font GetFont()
        {
            return new Font(Family, Size, Style);
        }
    }
}
