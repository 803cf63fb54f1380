// 283's own code that was not shipped, written for this build: the renderer of the strings page's columns. The
// stand-in tree table view draws the cell texts itself, so this renderer adds nothing to it.
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    internal class BaseStyleAwareLocalizationRenderer : ITreeTableViewRenderer
    {
    }
}
