// Stand-in of the host (IDE core) type IStructuredView: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A view of a project's objects as a navigator shows them (e.g. the devices).</summary>
    public interface IStructuredView
    {
        /// <summary>The node of the object, or null when the view does not show it.</summary>
        ISVNode GetNode(Guid objectGuid);
    }
}
