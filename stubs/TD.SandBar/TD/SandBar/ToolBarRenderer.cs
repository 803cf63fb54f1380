// Plain replacement of TD.SandBar's ToolBarRenderer (commercial toolbar suite, not served by any registry): not the real library.
namespace TD.SandBar
{
    /// <summary>The look of a toolbar.</summary>
    public abstract class ToolBarRenderer
    {
    }
}
