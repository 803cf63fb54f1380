// Plain replacement of TD.SandBar's LabelItem (commercial toolbar suite, not served by any registry): not the real library.
namespace TD.SandBar
{
    /// <summary>A text of a toolbar.</summary>
    public class LabelItem : ToolbarItemBase
    {
    }
}
