// Plain replacement of TD.SandBar's MenuBarItem (commercial toolbar suite, not served by any registry): not the real library.
namespace TD.SandBar
{
    /// <summary>A top entry of a menu bar, or the context menu a menu bar gives to a control.</summary>
    public class MenuBarItem : MenuItemBase
    {
    }
}
