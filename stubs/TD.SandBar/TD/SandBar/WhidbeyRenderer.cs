// Plain replacement of TD.SandBar's WhidbeyRenderer (commercial toolbar suite, not served by any registry): not the real library.
namespace TD.SandBar
{
    /// <summary>The look of Visual Studio 2005 toolbars.</summary>
    public class WhidbeyRenderer : ToolBarRenderer
    {
    }
}
