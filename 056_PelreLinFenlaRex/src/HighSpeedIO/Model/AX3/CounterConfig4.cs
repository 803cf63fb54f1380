/*
 * Counter variant whose visibility depends on the current counter mode and that can rebuild its
 * logical channels on demand. It reports no external trigger support and no OC option for it.
 * IsVisible applies the mode table only to Cnt functions and reads the mode through
 * IHighSpeedIOConfig3, throwing if the configuration does not provide it. UpdateChannels rebuilds
 * the channel list from the configuration and then raises change notifications.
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
    public class CounterConfig4 : Counter, IHighSpeedCounter2 {
        /// <summary>
        /// Rows are indexed by counter mode (0 to 5) and columns by ChannelId (0 to 6). Mode 5
        /// hides every counter, and a mode or channel outside these bounds throws
        /// IndexOutOfRangeException.
        /// </summary>
        private readonly bool[][] _counterVisiableMap = new bool[][]{
            new[] { true,  true,  true,  true,  true,  true,  true  },
            new[] { true,  true,  false, true,  false, true,  false },
            new[] { true,  true,  false, false, true,  false, false },
            new[] { true,  true,  false, false, false, false, false },
            new[] { true,  true,  false, false, false, false, false },
            new[] { false, false, false, false, false, false, false },
        };

        public CounterConfig4(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(functionIdentifier, hsioCfg) {
            _externalTriggerUseOc = null;
        }

        public override bool SupportExternalTrigger {
            get { return false; }
        }

        public override bool SupportExtTriggerUseOC {
            get { return false; }
        }

        public virtual bool IsVisible() {
            if (FunctionType.Equals(LogicalFunctionType.Cnt)) {
                var hsioCfg3 = _highSpeedIOCfg as IHighSpeedIOConfig3;
                if (hsioCfg3 == null)
                    throw new InvalidCastException("Failed to cast IHighSpeedIOConfig object to IHighSpeedIOConfig3");

                var currentMode = hsioCfg3.GetCounterMode();
                // Example: mode 1 with channel 2 gives false, and mode 1 with channel 3 gives
                // true.
                return _counterVisiableMap[currentMode][ChannelId];
            }
            else
                return true;
        }

        public virtual void UpdateChannels() {
            // The channel list is replaced before OnChanged and the binding event fire, so
            // listeners see the rebuilt list. OnChanged gets the same value as old and new.
            _logicalChannels = _highSpeedIOCfg.ConfigParser.CreateLogicalComponents(this, _highSpeedIOCfg.PhysicalChannels);
            OnChanged(Value, Value);
            NotifyBindingChangeEvent();
        }
    }
}
