// Written for this build: the control of a connector editor frame, which 065's axis view models take as the owner of their
// dialogs (the stand-in's frame interface has no control member): the frame itself when it is a control, else the main
// window.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    internal static class ConnectorEditorFrames
    {
        extension(IConnectorEditorFrame frame)
        {
            public Control Control
            {
                get { return frame as Control ?? SystemInstances.FrameForm; }
            }
        }
    }
}
