// Plain replacement of TD.SandBar's ToolbarItemBaseCollection (commercial toolbar suite, not served by any registry): not the real library.
using System.Collections.ObjectModel;

namespace TD.SandBar
{
    /// <summary>The items of a toolbar, in order.</summary>
    public class ToolbarItemBaseCollection : Collection<ToolbarItemBase>
    {
        public void AddRange(ToolbarItemBase[] items)
        {
            foreach (ToolbarItemBase item in items)
                Add(item);
        }
    }
}
