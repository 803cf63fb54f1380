using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    /// <summary>
    /// Class for DigitalIOCfg _ ConnectorID = 4 for AX3.
    /// This class is used to obtain and configure the DigitalIOCfg with connector ID 4.
    /// </summary>
    public class DigitalIoCfg3 : DigitalIoCfgBase
    {
        #region Constructor(s)

        // Pramater IDs
        public static readonly long PARAM_ID_IO_FILTER = 0x0A;
        public static readonly long PARAM_ID_IO_POLARITY_OUTPUT = 0x0B;
        public static readonly long PARAM_ID_IO_POLARITY_INPUT = 0x0C;
        public static readonly long PARAM_ID_IO_ENCODER_FILTER_LEVEL = 0x0D;

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalIoCfg3"/> class with the specified connector context and high-speed IO configuration.
        /// </summary>
        /// <param name="connectorContext">The connector context.</param>
        /// <param name="highSpeedIoConfig">The high-speed IO configuration.</param>
        public DigitalIoCfg3(IConnectorContext connectorContext, IHighSpeedIOConfig highSpeedIoConfig) : base(connectorContext, highSpeedIoConfig)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DigitalIoCfg3"/> class with the specified device object unique identification (Guid), and high-speed IO configuration.
        /// </summary>
        /// <param name="dioDevObjGuid">The device object unique identification (Guid).</param>
        /// <param name="highSpeedIoConfig">The high-speed IO configuration.</param>
        public DigitalIoCfg3(Guid dioDevObjGuid, IHighSpeedIOConfig highSpeedIoConfig) : base(dioDevObjGuid, highSpeedIoConfig)
        { }

        #endregion

        #region Public(s)

        #region General

        /// <summary>
        /// Loads the configuration data from the physical channels of the high-speed IO configuration.
        /// </summary>
        /// <returns>True if the configuration data is successfully loaded; otherwise, false.</returns>
        public override bool LoadConfiguration()
        {
            LoadFilterSettings(_highSpeedIoConfig.PhysicalChannels);
            LoadPolaritySettings(_highSpeedIoConfig.PhysicalChannels);

            // This always returns true. Channels that fail to load are left out rather than
            // failing the whole load.
            return true;
        }

        #endregion

        #endregion

        #region Private
        
        #region General

        /// <summary>
        /// Loads the settings of the 4/2 HSIO IO that are saved in DIO_DevObj_ConnectorID_4
        /// </summary>
        private void LoadFilterSettings(IList<IPhysicalChannel> physicalComponents)
        {
            // The list is replaced on every load, so reloading never duplicates entries; a channel
            // whose LoadConfigData fails is left out.
            FilterSettings = new List<IFilterConfig>();

            // Get physical components of DI channels (ChannelType == 1) with ChannelId <= 5 (for AX3 with 4/2 HSIO Module, if ChannelType is DI, ID is 0-5) and name is not empty or null
            foreach (var component in physicalComponents.Where(component => component.ChannelType == IOType.Input && component.ChannelId <= 5 && !string.IsNullOrWhiteSpace(component.Name)))
            {
                // Dots in the channel name become underscores to form the identifier passed to the
                // config, e.g. "DI.0" becomes "DI_0".
                var channelName = component.Name.Replace('.', '_');

                var filterConfig = new FilterConfig(DeviceObjectProvider, "HSIO_DigitalIOCfg", DIO_CONNECTOR_ID, PARAM_ID_IO_FILTER, channelName);

                if (filterConfig.LoadConfigData())
                {
                    FilterSettings.Add(filterConfig);
                }
            }
            // Show Encoder Filter Level only status widget
            var encoderFilterLevelConfig = new FilterConfig2(DeviceObjectProvider, "HSIO_DigitalIOCfg", DIO_CONNECTOR_ID, PARAM_ID_IO_ENCODER_FILTER_LEVEL, string.Empty);

            // The encoder filter level is a single parameter with an empty identifier rather than
            // one per channel. It is added after the per-channel filters, so when it loads it is
            // the last entry in FilterSettings.
            if (encoderFilterLevelConfig.LoadConfigData())
            {
                FilterSettings.Add(encoderFilterLevelConfig);
            }
        }

        /// <summary>
        /// Loads the settings of the 4/2 HSIO IO that are saved in DIO_DevObj_ConnectorID_4 (PA129)
        /// </summary>
        private void LoadPolaritySettings(IList<IPhysicalChannel> physicalComponents)
        {
            // The list is created here and not in the two sub-loaders, so output entries come
            // before input entries in one list. Calling a sub-loader on its own appends to
            // whatever list already exists.
            PolaritySettings = new List<IPolarityConfig>();

            // Show DO PolarityWidget First
            LoadOutputPolaritySettings(physicalComponents);
            // Show DI PolarityWidget Second
            LoadInputPolaritySettings(physicalComponents);
        }

        /// <summary>
        /// Loads the settings of the 4/2 HSIO IO that are saved in DIO_DevObj_ConnectorID_4 (PA129_41)
        /// </summary>
        private void LoadOutputPolaritySettings(IList<IPhysicalChannel> physicalComponents)
        {
            var doChannels = physicalComponents.Where(component => !string.IsNullOrWhiteSpace(component.Name) && component.ChannelType == IOType.Output)
                .OrderByDescending(component => component.ChannelType);

            foreach (var component in doChannels)
            {
                var channelName = component.Name.Replace('.', '_');

                var polarityConfig = new PolarityConfig(DeviceObjectProvider, "HSIO_DigitalIOCfg", DIO_CONNECTOR_ID, PARAM_ID_IO_POLARITY_OUTPUT, channelName,
                                                        component.ChannelType);

                if (polarityConfig.LoadConfigData())
                {
                    PolaritySettings.Add(polarityConfig);
                }
            }
        }

        /// <summary>
        /// Loads the settings of the 4/2 HSIO IO that are saved in DIO_DevObj_ConnectorID_4 (PA129_17)
        /// </summary>
        private void LoadInputPolaritySettings(IList<IPhysicalChannel> physicalComponents)
        {
            // Get physical components of DI channels (ChannelType == 1) with name is not empty or null
            // Except the Home input located on the 8th bit (GroupId == 0)
            var diChannels = physicalComponents.Where(component => !string.IsNullOrWhiteSpace(component.Name) && component.ChannelType == IOType.Input &&
                                                                   component.GroupId != 0).OrderByDescending(component => component.ChannelType);

            foreach (var component in diChannels)
            {
                var channelName = component.Name.Replace('.', '_');

                var polarityConfig = new PolarityConfig(DeviceObjectProvider, "HSIO_DigitalIOCfg", DIO_CONNECTOR_ID, PARAM_ID_IO_POLARITY_INPUT, channelName,
                                                        component.ChannelType);

                if (polarityConfig.LoadConfigData())
                {
                    PolaritySettings.Add(polarityConfig);
                }
            }
        }

        #endregion

        #region Override&New

        /// <summary>
        /// A new list is built on every get, so callers cannot change the set of IDs this class
        /// reports.
        /// </summary>
        public override IList<long> ParameterIdList
        {
            get
            {
                return new List<long>
                {
                    PARAM_ID_IO_FILTER,
                    PARAM_ID_IO_POLARITY_OUTPUT,
                    PARAM_ID_IO_POLARITY_INPUT,
                    PARAM_ID_IO_ENCODER_FILTER_LEVEL
                };
            }
        }

        /// <summary>
        /// Values arrive as object and are parsed from ToString(). A null or unparsable value is
        /// ignored without notice. The encoder filter level is not handled here because it has no
        /// channel identifier; it goes through UpdateParameter.
        /// </summary>
        public override void UpdateConfigurableComponent(long parameterId, string identifier, object value)
        {
            if (value == null)
                return;

            if (parameterId == PARAM_ID_IO_FILTER)
            {
                // The filter must parse as uint: "5" is accepted, while "-1" or "5.0" is dropped.
                if (!uint.TryParse(value.ToString(), out var filterValue))
                    return;
                UpdateConfigurableComponent<IFilterConfig, uint>(identifier, filterValue, FilterSettings);
                return;
            }

            if (parameterId == PARAM_ID_IO_POLARITY_OUTPUT || parameterId == PARAM_ID_IO_POLARITY_INPUT)
            {
                // Polarity parses as int for both output and input, so "-1" is accepted here
                // although it would be rejected as a filter value.
                if (!int.TryParse(value.ToString(), out var polarityValue))
                    return;
                UpdateConfigurableComponent<IPolarityConfig, int>(identifier, polarityValue, PolaritySettings);
            }
        }

        /// <summary>
        /// Only the encoder filter level is handled; any other parameter ID is ignored.
        /// </summary>
        public override void UpdateParameter(long parameterId, object value)
        {
            if (value == null)
                return;

            if (parameterId == PARAM_ID_IO_ENCODER_FILTER_LEVEL)
            {
                if (!uint.TryParse(value.ToString(), out var encoderFilterLevelValue))
                    return;
                UpdateParameter<IFilterConfig, uint>(parameterId, encoderFilterLevelValue, FilterSettings);
            }
        }

        #endregion

        #endregion
    }
}
