/*
 * Builds three lists of per-channel settings from the physical channels of the high-speed IO
 * configuration: interrupt settings for digital inputs, function-type settings for inputs, and
 * output-select settings for outputs. LoadConfiguration runs the three loaders in a fixed order,
 * and each loader first replaces its list with a new one, so repeated loads do not pile up
 * entries. Every loader builds a key from the channel name, asks a config object to read its value
 * from the device object for this connector and parameter ID, and keeps only the configs whose
 * load succeeds. ParameterIdList reports the five parameter IDs this connector handles.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    internal class DigitalIoCfg4 : DigitalIoCfg
    {
        #region Constructor(s)

        public static readonly long PARAM_ID_DO_SELECT = 0x0E;
        public static readonly long PARAM_ID_DI_FUNC_TYPE = 0x8CA1;

        public DigitalIoCfg4(IConnectorContext connectorContext, IHighSpeedIOConfig highSpeedIoConfig) : base(connectorContext, highSpeedIoConfig)
        { }

        public DigitalIoCfg4(System.Guid dioDevObjGuid, IHighSpeedIOConfig highSpeedIoConfig) : base(dioDevObjGuid, highSpeedIoConfig)
        { }

        #endregion

        #region Public(s)

        #region General

        /// <summary>
        /// Loads the configuration data from the physical channels of the high-speed IO configuration.
        /// </summary>
        /// <returns>Returns true if the configuration data is successfully loaded; otherwise, false.</returns>
        public override bool LoadConfiguration()
        {
            LoadInterruptSettings(_highSpeedIoConfig.PhysicalChannels);
            LoadDIFuncTypeSettings(_highSpeedIoConfig.PhysicalChannels);
            LoadDOSelectSettings(_highSpeedIoConfig.PhysicalChannels);

            // The result is true no matter how many configs loaded; a config that fails to load is
            // simply left out of its list.
            return true;
        }

        #endregion

        #endregion

        #region Private

        #region General

        /// <summary>
        /// Loads the settings of the 8/8 HSIO IO that are saved in DIO_DevObj_ConnectorID_4 (PA124)
        /// </summary>
        private void LoadInterruptSettings(IList<IPhysicalChannel> physicalComponents)
        {
            InterruptSettings = new List<IInterruptConfig>();
            // A channel must pass both the DigitalInput logical type check and be of IOType.Input
            // to get an interrupt entry.
            var digitalInputs = physicalComponents.Where(component => component.IsValidType(LogicalChannelType.DigitalInput) && component.ChannelType == IOType.Input);

            foreach (var channel in digitalInputs)
            {
                // Dots become underscores to form the identifier passed to the config, so a
                // channel named "DI.0" is looked up as "DI_0".
                var channelName = channel.Name.Replace('.', '_');

                var interruptConfig = new InterruptConfig(DeviceObjectProvider, "HSIO_DigitalIOCfg", DIO_CONNECTOR_ID, PARAM_ID_IO_INTERRUPT, channelName);

                if (interruptConfig.LoadConfigData())
                {
                    InterruptSettings.Add(interruptConfig);
                }
            }
        }

        /// <summary>
        /// Loads the settings of the 8/8 HSIO IO that are saved in DIO_DevObj_ConnectorID_4
        /// </summary>
        private void LoadDIFuncTypeSettings(IList<IPhysicalChannel> physicalComponents)
        {
            DIFuncTypeSettings = new List<IDIFuncTypeConfig>();

            // Unlike the interrupt loader, there is no logical type check here, so every input
            // channel is offered a function-type entry.
            var digitalInputs = physicalComponents.Where(component => component.ChannelType == IOType.Input);

            foreach (var channel in digitalInputs)
            {
                var channelName = channel.Name.Replace('.', '_');

                var diFuncTypeConfig = new DIFuncTypeConfig(DeviceObjectProvider, "HSIO_DigitalIOCfg", DIO_CONNECTOR_ID, PARAM_ID_DI_FUNC_TYPE, channelName);

                if (diFuncTypeConfig.LoadConfigData())
                {
                    DIFuncTypeSettings.Add(diFuncTypeConfig);
                }
            }
        }

        /// <summary>
        /// Loads the settings of the 8/8 HSIO IO that are saved in DIO_DevObj_ConnectorID_4 (PA124)
        /// </summary>
        private void LoadDOSelectSettings(IList<IPhysicalChannel> physicalComponents)
        {
            DOSelectSettings = new List<IDOSelectConfig>();
            // Outputs are picked by IOType alone, with no logical type check.
            var digitalOutputs = physicalComponents.Where(component => component.ChannelType == IOType.Output);
            foreach (var channel in digitalOutputs)
            {
                var channelName = channel.Name.Replace('.', '_');

                var doSelectConfig = new DOSelectConfig(DeviceObjectProvider, "HSIO_DigitalIOCfg", DIO_CONNECTOR_ID, PARAM_ID_DO_SELECT, channelName);

                if (doSelectConfig.LoadConfigData())
                {
                    DOSelectSettings.Add(doSelectConfig);
                }
            }
        }

        #endregion

        #region Override&New

        public override IList<long> ParameterIdList
        {
            get
            {
                // A new list is built on each get, so a caller that changes the returned list does
                // not change what later callers see.
                return new List<long>
                       {
                           PARAM_ID_IO_INTERRUPT,
                           PARAM_ID_IO_FILTER,
                           PARAM_ID_IO_POLARITY,
                           PARAM_ID_DO_SELECT,
                           PARAM_ID_DI_FUNC_TYPE
                       };
            }
        }

        #endregion

        #endregion
    }
}
