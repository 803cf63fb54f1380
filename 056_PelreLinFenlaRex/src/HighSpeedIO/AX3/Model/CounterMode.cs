using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.HighSpeedIO.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.AX3.Model
{
    /// <summary>
    /// Represents the CounterMode parameter of the counter
    /// </summary>
    public class CounterMode : EnumComponent<CounterModeType2>
    {
        /// <summary>
        /// Null when the given config does not implement IHighSpeedIOConfig3.
        /// </summary>
        private readonly IHighSpeedIOConfig3 _hsioCfg;
        /// <summary>
        /// Creates an instance that represents the CounterMode parameter of the counter
        /// </summary>
        /// <param name="hsioCfg">The high speed io config, the counter is located at</param>
        /// <param name="connectorId">The connector id of the counter</param>
        /// <param name="parameterId">The parameter id of the counter mode parameter</param>
        public CounterMode(IHighSpeedIOConfig hsioCfg, int connectorId, long parameterId)
            : base(new ConnectorParameterProvider(hsioCfg, "HighSpeedIoCfgBase", connectorId, parameterId))
        {
            // Reads the parameter from the HighSpeedIoCfgBase device at the given connector and
            // parameter id.
            _hsioCfg = hsioCfg as IHighSpeedIOConfig3;
        }
    }
}
