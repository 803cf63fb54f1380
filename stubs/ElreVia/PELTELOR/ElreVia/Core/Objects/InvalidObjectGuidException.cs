// Stand-in of the host (IDE core) type InvalidObjectGuidException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>No object (or application) of that guid is known.</summary>
    public class InvalidObjectGuidException : Exception
    {
        public InvalidObjectGuidException(Guid objectGuid)
            : base(string.Format("There is no object with the guid {0}.", objectGuid.ToString("B")))
        {
            ObjectGuid = objectGuid;
        }

        /// <summary>No object of that guid in that project.</summary>
        public InvalidObjectGuidException(int nProjectHandle, Guid objectGuid)
            : this(objectGuid)
        {
            ProjectHandle = nProjectHandle;
        }

        public Guid ObjectGuid { get; }

        public int ProjectHandle { get; }
    }
}
