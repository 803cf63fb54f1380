// Stand-in of the host (IDE core) type IFileReferenceManager2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.External
{
    /// <summary>Creates references to files, face 2: failures are given back instead of thrown.</summary>
    public interface IFileReferenceManager2 : IFileReferenceManager
    {
        /// <summary>As CreateExternalFile; null and the failure when the reference can't be made.</summary>
        IFileReference TryCreateExternalFile(Guid ownerObjectGuid, string stPath, int nProjectHandle, Guid parentObjectGuid, bool bCopyIntoProject, Guid fileTypeGuid, object data, out Exception exception);
    }
}
