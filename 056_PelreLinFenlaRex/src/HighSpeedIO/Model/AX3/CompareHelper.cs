/*
 * Compare variant of the shared helper, bound to output channels and the compare logical type,
 * which also works out where compare slots begin.
 */
using System;
using System.Linq;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HighSpeedIO;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3 {
    internal class CompareHelper : CapCmpHelper {
        internal CompareHelper(IHighSpeedIOConfig hsioCfg, int channelId)
            : base(hsioCfg, IOType.Output, LogicalChannelType.Compare, channelId) {
            // Compare slots start after the capture ones: identifiers "Cap0", "Cap1" and "Cnt0"
            // give a StartSlotId of 2.
            var captureConfigs = from lfId in hsioCfg.ConfigParser.GetLogicalFunctionIdentifier()
                                 where lfId.StartsWith("Cap")
                                 select lfId;
            StartSlotId = captureConfigs.Count();
        }
        internal int StartSlotId { get; private set; }
    }
}
