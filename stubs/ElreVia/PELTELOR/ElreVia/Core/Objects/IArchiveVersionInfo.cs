// Stand-in of the host (IDE core) type IArchiveVersionInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Tells an object that is about to be stored which storage version it is stored for.</summary>
    public interface IArchiveVersionInfo
    {
        /// <summary>The version the object is stored for; null when it is stored for the running version.</summary>
        Version GetTargetVersion(IArchivable obj);
    }
}
