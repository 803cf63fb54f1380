using RALLAVIK.Core;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LogicalDevice;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using RALLAVIK.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    /// <summary>
    /// Fixes the helper to input channels of type CaptureInput.
    /// </summary>
    internal class CaptureHelper : CapCmpHelper {
        internal CaptureHelper(IHighSpeedIOConfig hsioCfg, int channelId)
            : base(hsioCfg, IOType.Input, LogicalChannelType.CaptureInput, channelId) { }
    }
}
