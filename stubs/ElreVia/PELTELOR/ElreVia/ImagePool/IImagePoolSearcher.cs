// Stand-in of the host (IDE core) type IImagePoolSearcher: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ImagePool
{
    /// <summary>Finds the image pool an image id (qualified by the pool's name, e.g. "Pool.Image") refers to.</summary>
    public interface IImagePoolSearcher
    {
        /// <summary>Searches the pools of the object's project (with bWithProjectPools: also those outside the object's application).</summary>
        void Initialize(int nProjectHandle, Guid objectGuid, bool bWithProjectPools);

        /// <summary>The pool of the image id; null when there is none.</summary>
        IImagePoolObject SearchForImagePool(string stImageID);
    }
}
