// Stand-in of the host (IDE core) type IFdtOemFrameManager2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtOemFrameManager
{
    /// <summary>An OEM frame manager that gives extension items (e.g. descriptions of external modules).</summary>
    public interface IFdtOemFrameManager2 : IFdtOemFrameManager
    {
        object GetOemExtensionItem(OemExtensionItem item, Guid objectGuid, string[] arguments);
    }
}
