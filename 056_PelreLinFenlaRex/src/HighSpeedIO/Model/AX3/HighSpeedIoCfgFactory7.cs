/*
 * Builds the high-speed IO configuration from HighSpeedIoCfg2 and HsioConfigParser7. A null device
 * returns null, and a null editor gives a null context. Digital IO creation is left to the base
 * factory.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json.Linq;
using PelreLin.FenlaRex.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    [TypeGuid("{5E807925-5F6D-4485-8262-DBC9C8A96171}")]
    internal class HighSpeedIoCfgFactory7 : HighSpeedIoCfgFactory {
        public override IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor) {
            if (devObj == null)
                return null;

            var cfg = new HighSpeedIoCfg2(devObj);
            var ctxt = editor == null ? null : new ConnectorContextBase(editor);
            var parser = new HsioConfigParser7(devObj, ctxt, cfg);
            cfg.Initialize(parser, ctxt);
            return cfg;
        }
    }
}
