using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    /// <summary>
    /// Timer function that exposes a single "TimerBase" sub-component.
    /// </summary>
    public class Timer : DeviceBasedLogicalFunction
    {
        private readonly IntComponent _timerBase;

        /// <summary>
        /// Initializes a new instance of the <see cref="Timer"/> class.
        /// </summary>
        /// <param name="functionIdentifier">Function identifier.</param>
        /// <param name="hsioCfg">HSIO configuration object.</param>
        public Timer(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
          : base(hsioCfg, functionIdentifier, -1, functionIdentifier)
        {
            // The timer base is an integer parameter read through the connector at offset 0 with
            // width 10 under this function's identifier.
            this._timerBase = new IntComponent(new ConnectorParameterProvider(hsioCfg, functionIdentifier, 0, 10, null));
            this._subComponents.Add("TimerBase", this._timerBase);
        }
    }
}
