// Stand-in of the host (IDE core) type IBrowserCommandsTarget: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.BrowserCommands
{
    /// <summary>A view (not an editor) whose selection the browse commands (e.g. the cross references) work on.</summary>
    public interface IBrowserCommandsTarget
    {
        /// <summary>The name selected in the view and the object it belongs to; false when nothing is selected.</summary>
        bool GetSelectionForCrossReferenceCommand(ref string stSelectedName, ref Guid objectGuid);
    }
}
