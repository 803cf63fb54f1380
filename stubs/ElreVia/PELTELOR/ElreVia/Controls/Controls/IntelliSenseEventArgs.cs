// Stand-in of the host (IDE core) type IntelliSenseEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The entry chosen in a completion list.</summary>
    public class IntelliSenseEventArgs : EventArgs
    {
        public IntelliSenseEventArgs(IntelliSenseItem selectedItem)
        {
            SelectedItem = selectedItem;
        }

        public IntelliSenseItem SelectedItem { get; }
    }
}
