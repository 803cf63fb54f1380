// Stand-in of the host (IDE core) type IImagePoolObject: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ImagePool
{
    /// <summary>An image pool object of a project: images by their ids.</summary>
    public interface IImagePoolObject : IObject
    {
        /// <summary>The image of the id; null when the pool has none.</summary>
        Image GetImageFromID(string stID);
    }
}
