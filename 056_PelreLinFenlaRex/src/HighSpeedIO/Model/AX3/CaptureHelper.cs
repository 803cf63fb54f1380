/*
 * Capture variant of the shared helper, bound to input channels and the capture logical type, with
 * the channel id as its only parameter.
 */
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    internal class CaptureHelper : CapCmpHelper {
        internal CaptureHelper(IHighSpeedIOConfig hsioCfg, int channelId)
            : base(hsioCfg, IOType.Input, LogicalChannelType.Capture, channelId) { }
    }
}
