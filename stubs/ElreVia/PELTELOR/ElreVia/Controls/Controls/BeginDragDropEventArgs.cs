// Stand-in of the host (IDE core) type BeginDragDropEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A drag of the selected text starts; handlers may add formats to the data object.</summary>
    public class BeginDragDropEventArgs : EventArgs
    {
        public BeginDragDropEventArgs(IDataObject dataObject)
        {
            DataObject = dataObject;
        }

        public IDataObject DataObject { get; }
    }
}
