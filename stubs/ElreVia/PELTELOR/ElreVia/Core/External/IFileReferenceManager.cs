// Stand-in of the host (IDE core) type IFileReferenceManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.External
{
    /// <summary>Creates references to files.</summary>
    public interface IFileReferenceManager
    {
        /// <summary>A reference to a file outside the project (owner and parent objects, project handle -1 and type guid may be empty).</summary>
        IFileReference CreateExternalFile(Guid ownerObjectGuid, string stPath, int nProjectHandle, Guid parentObjectGuid, bool bCopyIntoProject, Guid fileTypeGuid, object data);
    }
}
