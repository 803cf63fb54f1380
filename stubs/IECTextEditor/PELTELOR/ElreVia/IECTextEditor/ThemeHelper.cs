// Stand-in half of the host's IEC text editor plug-in (type ThemeHelper): compiled into part 178 beside its files,
// a plain replacement so the part compiles and runs; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>The colours of the editor's highlights that follow the user interface theme (the stand-in knows one, light theme).</summary>
    internal class ThemeHelper
    {
        /// <summary>The background of the uses of the symbol under the caret.</summary>
        public Color SymbolHighlightColor
        {
            get { return Color.Gainsboro; }
        }
    }
}
