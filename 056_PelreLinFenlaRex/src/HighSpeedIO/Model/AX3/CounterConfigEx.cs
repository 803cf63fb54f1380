/*
 * Counter configuration for this device. Construction installs an ExtTriggerUseOcEx as the
 * external-trigger sub-component. Channels 4 and 7 report no external-trigger support, in line
 * with the parser, which gives those counters no rising-edge trigger pin.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class CounterConfigEx : Counter
    {
        private static readonly int CHANEL_ID_FOUR = 4;
        private static readonly int CHANEL_ID_SEVEN = 7;

        public CounterConfigEx(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(functionIdentifier, hsioCfg)
        {
            this._externalTriggerUseOc = new ExtTriggerUseOcEx(hsioCfg as HighSpeedIoCfgBase, functionIdentifier, this);
            // Storing the object under this key is what makes the sub-component lookup find the
            // device-specific trigger object.
            this._subComponents["ExternalTriggerUseOC"] = this._externalTriggerUseOc;
        }

        public override bool SupportExternalTrigger
        {
            get
            {
                return _channelId != CHANEL_ID_FOUR && _channelId != CHANEL_ID_SEVEN;
            }
        }
    }
}
