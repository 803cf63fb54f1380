/*
 * Builds the high-speed IO configuration from HighSpeedIoCfg and HsioConfigParser9, and builds
 * DigitalIoCfg4 for digital IO. The editor overload returns null for a null editor, and the Guid
 * overload returns null for a null configuration.
 */
using System;

using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    [TypeGuid("{174D7851-F6B5-4F0A-95DF-C0F4ED12E661}")]
    internal class HighSpeedIoCfgFactory9 : HighSpeedIoCfgFactory {
        public override IDigitalIOConfig CreateDigitalIOConfig(IConnectorEditor editor,
                                                            IHighSpeedIOConfig hsioCfg) {
            if (editor == null)
                return null;

            return new DigitalIoCfg4(new ConnectorContextBase(editor), hsioCfg);
        }

        public override IDigitalIOConfig CreateDigitalIOConfig(Guid dioGuid, IHighSpeedIOConfig hsioCfg) {
            if (hsioCfg == null)
                return null;

            return new DigitalIoCfg4(dioGuid, hsioCfg);
        }

        public override IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor) {
            if (devObj == null)
                return null;

            var cfg = new HighSpeedIoCfg(devObj);
            var ctxt = editor == null ? null : new ConnectorContextBase(editor);
            // Unlike the other factories' parsers, this parser is not given the configuration
            // object. Initialize is the only link between them.
            var parser = new HsioConfigParser9(devObj, ctxt);
            cfg.Initialize(parser, ctxt);
            return cfg;
        }
    }
}
