// Stand-in of the host (IDE core) type IImagePoolItemTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ImagePool
{
    /// <summary>Shows a cell's image id (of an image pool) in a tree table.</summary>
    public interface IImagePoolItemTreeTableViewRenderer : ITreeTableViewRenderer
    {
        int MinimumWidth { get; set; }

        void Initialize(int nProjectHandle, Guid objectGuid, bool bWithProjectPools);
    }
}
