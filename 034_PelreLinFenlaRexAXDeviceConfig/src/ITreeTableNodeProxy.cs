/*
 * Maps a tree-table model node to the IDeviceParameter it shows.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    // Proxy for TreeTableNode in PELTELOR.ElreVia.DeviceEditor.Nodes.
    internal interface ITreeTableNodeProxy : IReflectionProxy
    {
        IDeviceParameter GetParameter(ITreeTableNode modelNode);
    }
}
