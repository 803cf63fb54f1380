// Stand-in of the host (IDE core) type SVNodesDragDropEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>Nodes of a structured view are dragged onto a destination object; a handler may change the allowed effects.</summary>
    public class SVNodesDragDropEventArgs : EventArgs
    {
        public SVNodesDragDropEventArgs(int projectHandle, IDataObject dataObject, Guid destinationGuid, DragDropEffects effects)
        {
            ProjectHandle = projectHandle;
            DataObject = dataObject;
            DestinationGuid = destinationGuid;
            Effects = effects;
        }

        public int ProjectHandle { get; }

        /// <summary>The dragged data (the navigator's drag data is in the "NavigatorDragData" format).</summary>
        public IDataObject DataObject { get; }

        /// <summary>The object they are dropped onto.</summary>
        public Guid DestinationGuid { get; }

        public DragDropEffects Effects { get; set; }
    }
}
