// Stand-in of the host (IDE core) type IOnlineApplicationObject: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An application object that can go online.</summary>
    public interface IOnlineApplicationObject
    {
        /// <summary>The application this one is a child application of; Guid.Empty for none.</summary>
        Guid ParentApplicationGuid { get; }

        /// <summary>The guid of the device object the application belongs to.</summary>
        Guid DeviceGuid { get; }
    }
}
