// Stand-in of the host (IDE core) type DeviceEditorFrames: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>Members of a device editor frame as the parts call them, as extension members (the frame interface has implementers without them).</summary>
    public static class DeviceEditorFrames
    {
        extension(IDeviceEditorFrame frame)
        {
            /// <summary>The editor of the frame: the frame itself when it is one, else its editor view's editor; null for none.</summary>
            public IEditor Editor
            {
                get { return frame as IEditor ?? (frame as IEditorView)?.Editor; }
            }
        }
    }
}
