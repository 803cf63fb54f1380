/*
 * Counter variant that keeps the IsVisible logic of its base but applies its own mode table. In
 * this table mode 2 hides every counter, while mode 5 shows channels 0 and 1.
 */
using PelreLin.FenlaRex.Core.Utilities;
using System;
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
    public class CounterConfig5 : CounterConfig4 {
        /// <summary>
        /// A separate private table, because the base table is private. Only this class's IsVisible
        /// override reads it.
        /// </summary>
        private readonly bool[][] _counterVisiableMap = new bool[][]{
            new[] { true,  true,  true,  true,  true,  true,  true  },
            new[] { true,  true,  false, true,  false, true,  false },
            new[] { false, false, false, false, false, false, false },
            new[] { true,  true,  false, false, false, false, false },
            new[] { true,  true,  false, false, false, false, false },
            new[] { true,  true,  false, false, false, false, false },
        };

        public CounterConfig5(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(functionIdentifier, hsioCfg) {
            _externalTriggerUseOc = null;
        }

        /// <summary>
        /// This repeats the base logic so that the lookup uses this class's table. Example: mode 5
        /// with channel 1 gives true here but false in CounterConfig4.
        /// </summary>
        public override bool IsVisible() {
            if (FunctionType.Equals(LogicalFunctionType.Cnt)) {
                var hsioCfg3 = _highSpeedIOCfg as IHighSpeedIOConfig3;
                if (hsioCfg3 == null)
                    throw new InvalidCastException("Failed to cast IHighSpeedIOConfig object to IHighSpeedIOConfig3");

                var currentMode = hsioCfg3.GetCounterMode();
                return _counterVisiableMap[currentMode][ChannelId];
            }
            else
                return true;
        }
    }
}
