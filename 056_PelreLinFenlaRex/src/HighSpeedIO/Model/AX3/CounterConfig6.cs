/*
 * Counter variant without a visibility table that reports external trigger support but no OC
 * option for it. Like the other counters, it clears _externalTriggerUseOc after the base
 * constructor runs.
 */
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.HighSpeedIO;
using PELTELOR.ElreVia.Core.ObjectStorage;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    public class CounterConfig6 : Counter {
        public CounterConfig6(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(functionIdentifier, hsioCfg) {
            _externalTriggerUseOc = null;
        }

        public override bool SupportExternalTrigger {
            get { return true; }
        }

        public override bool SupportExtTriggerUseOC {
            get { return false; }
        }
    }
}
