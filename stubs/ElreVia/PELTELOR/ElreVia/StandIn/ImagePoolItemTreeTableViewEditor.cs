// Stand-in of the host (IDE core) type ImagePoolItemTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Edits the image id as text (the stand-in has no image chooser).</summary>
    [TypeGuid("{A0E73B48-5C16-4F92-9D27-6B81C4F05E3D}")]
    public class ImagePoolItemTreeTableViewEditor : TextBoxTreeTableViewEditor, IImagePoolItemTreeTableViewEditor
    {
        public int ProjectHandle { get; private set; } = -1;

        public Guid ObjectGuid { get; private set; }

        public void Initialize(int nProjectHandle, Guid objectGuid, bool bWithProjectPools)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
        }
    }
}
