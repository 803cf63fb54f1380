// Stand-in of the host (IDE core) type IApplicationObject9: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ApplicationObject
{
    /// <summary>An application object with its guids: its own, its parent application's (Guid.Empty: none) and its device's.</summary>
    public interface IApplicationObject9 : IApplicationObject
    {
        Guid ApplicationGuid { get; }

        Guid ParentApplicationGuid { get; }

        Guid DeviceGuid { get; }
    }
}
