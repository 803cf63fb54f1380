/*
 * Models an interrupt function whose enabled state comes from a read-only interrupt mode parameter
 * of the digital IO configuration; the parameter is found by the logical channel's name with dots
 * replaced by underscores. After each successful load, unless an enable is in progress,
 * UpdateValue sets the value so that it reads true exactly when the mode is nonzero; for example,
 * a fault with mode 2 gives true, and mode 0 gives false.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    using Core.Utilities;
    using Sdk.ConfigurableComponent;
    using System;

    public class Interrupt : LogicalFunctionBase
    {
        #region Fields

        private readonly IntComponent _mode;
        #endregion

        #region Constructor
        public Interrupt(string functionIdentifier, IHighSpeedIOConfig hsioCfg)
            : base(hsioCfg, functionIdentifier, -1, functionIdentifier)
        {
            if (hsioCfg == null)
            {
                throw new ArgumentNullException("hsioCfg");
            }

            var logicalChannel = new LogicalChannel(hsioCfg.ConfigParser, ChannelId, LogicalChannelType.Interrupt);
            // The connector parameter names use underscores where the channel name has dots.
            var paramName = logicalChannel.Name.Replace('.', '_');

            _mode = new ReadonlyIntComponent(new ConnectorParameterProvider(hsioCfg, "HSIO_DigitalIOCfg", DigitalIoCfgBase.DIO_CONNECTOR_ID,
                                                                        DigitalIoCfg.PARAM_ID_IO_INTERRUPT, paramName));
            _subComponents.Add("InterruptMode", _mode);
        }
        #endregion

        #region Override Methods
        public override bool LoadConfigData()
        {
            if(base.LoadConfigData() || Status == ConfigurableComponentStatus.ChildComponetNotExist)
            {// status with FaultDevice should be take as warning, and can't be enable.
                // While an enable is in progress, the value is not overwritten from the mode.
                if(!_isEnabling)
                    UpdateValue();
                return true;
            }

            return false;
        }
        #endregion

        #region helper function

        protected void UpdateValue()
        {
            var newVal = _value;

            if(_status == ConfigurableComponentStatus.CFCFault)
            {
                newVal = false;
            }

            if(!newVal && _mode.Value != 0)
            {
                newVal = true;
            }

            if(newVal && _mode.Value == 0)
            {
                newVal = false;
            }

            // Tracing the three checks, the final value always equals whether _mode.Value is
            // nonzero.
            SetValue(newVal, false);
        }
        #endregion
    }
}
