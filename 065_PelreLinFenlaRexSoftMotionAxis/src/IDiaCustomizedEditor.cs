/*
 * Declares an internal editor that combines the connector and base device editor contracts and is
 * initialized from device match information.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    internal interface IDiaCustomizedEditor : IConnectorEditor, IBaseDeviceEditor
    {
        /// <summary>
        /// Initialize
        /// </summary>
        void Initialize(IDeviceMatchInfo matchInfo);
    }
}
