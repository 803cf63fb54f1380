// Stand-in of the host (IDE core) type ImagePoolItemTreeTableViewRenderer: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Shows the image id as text (the stand-in draws no images).</summary>
    [TypeGuid("{4F19A2D6-E07B-4C35-8D91-2B6C5E30A7F8}")]
    public class ImagePoolItemTreeTableViewRenderer : LabelTreeTableViewRenderer, IImagePoolItemTreeTableViewRenderer
    {
        public int MinimumWidth { get; set; }

        public int ProjectHandle { get; private set; } = -1;

        public Guid ObjectGuid { get; private set; }

        public void Initialize(int nProjectHandle, Guid objectGuid, bool bWithProjectPools)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }
    }
}
