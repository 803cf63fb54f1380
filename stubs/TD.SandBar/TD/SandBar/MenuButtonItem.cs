// Plain replacement of TD.SandBar's MenuButtonItem (commercial toolbar suite, not served by any registry): not the real library.
namespace TD.SandBar
{
    /// <summary>An entry of a menu that runs its Activate handlers when chosen.</summary>
    public class MenuButtonItem : MenuItemBase
    {
    }
}
