// Stand-in of the host (IDE core) type INavigatorDragData: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>The data of objects dragged out of a navigator.</summary>
    public interface INavigatorDragData
    {
        int SourceProcessHandle { get; }

        int SourceProjectHandle { get; }

        Guid SourceStructuredViewGuid { get; }

        Guid[] ObjectGuids { get; }
    }
}
