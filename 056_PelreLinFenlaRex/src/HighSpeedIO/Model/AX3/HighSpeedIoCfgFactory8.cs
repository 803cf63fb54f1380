using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LogicalDevice;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using Newtonsoft.Json.Linq;
using RALLAVIK.Core;
using RALLAVIK.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    /// <summary>
    /// Factory for this device version; pairs HighSpeedIoCfg2 with HsioConfigParser8.
    /// </summary>
    [TypeGuid("{2A6CF5EF-E7DF-4414-B801-8F1869096630}")]
    internal class HighSpeedIoCfgFactory8 : HighSpeedIoCfgFactory {
        public override IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor) {
            if (devObj == null)
                return null;

            // The config exists before the parser because the parser receives it; Initialize links
            // them afterwards.
            var cfg = new HighSpeedIoCfg2(devObj);
            var ctxt = editor == null ? null : new ConnectorContextBase(editor);
            var parser = new HsioConfigParser8(devObj, ctxt, cfg);
            cfg.Initialize(parser, ctxt);
            return cfg;
        }
    }
}
