/*
 * Builds the high-speed IO configuration from HighSpeedIoCfg3 and HsioConfigParser6, and builds
 * DigitalIoCfg3 for digital IO. A null device returns null, and a null editor gives a null
 * connector context while the configuration is still built.
 */
using System;

using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HighSpeedIO;
using PELTELOR.ElreVia.Core.ObjectStorage;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    [TypeGuid("{862FBBA9-1E6F-4F8A-90DC-5B4C3AD475BB}")]
    internal class HighSpeedIoCfgFactory6 : HighSpeedIoCfgFactory {
        public override IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor) {
            if (devObj == null)
                return null;

            // The configuration is created before the parser because the parser is handed the
            // configuration, and Initialize then links the two.
            var cfg = new HighSpeedIoCfg3(devObj);
            var ctxt = editor == null ? null : new ConnectorContextBase(editor);
            var parser = new HsioConfigParser6(devObj, ctxt, cfg);
            cfg.Initialize(parser, ctxt);
            return cfg;
        }

        /// <summary>
        /// Unlike the Guid overload, this overload checks only the editor and passes hsioCfg
        /// through even if it is null.
        /// </summary>
        public override IDigitalIOConfig CreateDigitalIOConfig(IConnectorEditor editor,
                                                            IHighSpeedIOConfig hsioCfg) {
            if (editor == null)
                return null;

            return new DigitalIoCfg3(new ConnectorContextBase(editor), hsioCfg);
        }

        public override IDigitalIOConfig CreateDigitalIOConfig(Guid dioGuid, IHighSpeedIOConfig hsioCfg) {
            if (hsioCfg == null)
                return null;

            return new DigitalIoCfg3(dioGuid, hsioCfg);
        }
    }
}
