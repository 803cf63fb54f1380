// Stand-in of the host (IDE core) type IImagePoolItemTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.ImagePool
{
    /// <summary>Edits a cell's image id (of an image pool) in a tree table.</summary>
    public interface IImagePoolItemTreeTableViewEditor : ITreeTableViewEditor
    {
        void Initialize(int nProjectHandle, Guid objectGuid, bool bWithProjectPools);
    }
}
