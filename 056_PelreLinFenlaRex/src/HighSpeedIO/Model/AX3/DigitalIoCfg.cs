/*
 * Builds per-channel interrupt, filter and polarity settings for digital I/O from the physical
 * channels of the high-speed I/O config, and routes parameter updates to the matching settings
 * list. LoadConfiguration fills the three lists in turn, and each list uses its own channel
 * filter. Each entry is keyed by the channel name with dots replaced by underscores, and is kept
 * only when its own LoadConfigData succeeds. UpdateConfigurableComponent picks a list by parameter
 * id, parses the value and passes it to the base overload with the lists that LoadConfiguration
 * built.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class DigitalIoCfg : DigitalIoCfgBase
    {
        #region Attribut

        public static readonly long PARAM_ID_DIO_ID = 1;
        /// <summary>
        /// These three ids are handed to each config object as its parameter id, and they choose
        /// the target list in UpdateConfigurableComponent.
        /// </summary>
        public static readonly long PARAM_ID_IO_INTERRUPT = 10;
        public static readonly long PARAM_ID_IO_FILTER = 11;
        public static readonly long PARAM_ID_IO_POLARITY = 12;

        #endregion

        public DigitalIoCfg(IConnectorContext connectorContext, IHighSpeedIOConfig highSpeedIoConfig) :
            base(connectorContext, highSpeedIoConfig) { }
        
        public DigitalIoCfg(Guid dioDevObjGuid, IHighSpeedIOConfig highSpeedIoConfig) :
            base(dioDevObjGuid, highSpeedIoConfig) { }

        /// <summary>
        /// Always reports success: a channel whose config fails to load is left out of its list
        /// rather than failing the whole load.
        /// </summary>
        public override bool LoadConfiguration()
        {
            LoadInterruptSettings(_highSpeedIoConfig.PhysicalChannels);
            LoadFilterSettings(_highSpeedIoConfig.PhysicalChannels);
            LoadPolaritySettings(_highSpeedIoConfig.PhysicalChannels);
            return true;
        }

        private void LoadInterruptSettings(IList<IPhysicalChannel> physicalComponents)
        {
            // The list is replaced on every call, so a reload drops earlier entries instead of
            // adding duplicates.
            InterruptSettings = new List<IInterruptConfig>();

            // Only input channels that also accept the DigitalInput logical type get an interrupt
            // setting, while the filter list takes every input channel.
            var filtered = physicalComponents.Where(component =>
                component.IsValidType(LogicalChannelType.DigitalInput) &&
                component.ChannelType == IOType.Input);

            foreach (var comp in filtered)
            {
                // For example, a channel named "IX1.2" gets the identifier "IX1_2".
                string identififier = comp.Name.Replace('.', '_');

                var interruptContext = new InterruptConfig(DeviceObjectProvider,
                    "HSIO_DigitalIOCfg",
                    DIO_CONNECTOR_ID,
                    PARAM_ID_IO_INTERRUPT,
                    identififier);

                if (interruptContext.LoadConfigData())
                {
                    InterruptSettings.Add(interruptContext);
                }
            }
        }

        private void LoadFilterSettings(IList<IPhysicalChannel> physicalComponents)
        {
            FilterSettings = new List<IFilterConfig>();
            var filtered = physicalComponents.Where(component =>
                    component.ChannelType == IOType.Input);
            foreach (var comp in filtered)
            {
                string identififier = comp.Name.Replace('.', '_');

                var filterContext = new FilterConfig(DeviceObjectProvider,
                    "HSIO_DigitalIOCfg",
                    DIO_CONNECTOR_ID,
                    PARAM_ID_IO_FILTER,
                    identififier);

                if (filterContext.LoadConfigData())
                {
                    FilterSettings.Add(filterContext);
                }
            }
        }

        private void LoadPolaritySettings(IList<IPhysicalChannel> physicalComponents)
        {
            PolaritySettings = new List<IPolarityConfig>();
            // Every input channel except "IX3.0", matched case-insensitively, gets a polarity
            // setting.
            var filtered = physicalComponents.Where(component =>
                    component.ChannelType == IOType.Input &&
                    !component.Name.Equals(
                        "IX3.0",
                        StringComparison.InvariantCultureIgnoreCase));

            foreach (var comp in filtered)
            {
                string identififier = comp.Name.Replace('.', '_');

                var polarityContext = new PolarityConfig(DeviceObjectProvider,
                    "HSIO_DigitalIOCfg",
                    DIO_CONNECTOR_ID,
                    PARAM_ID_IO_POLARITY,
                    identififier);

                if (polarityContext.LoadConfigData())
                {
                    PolaritySettings.Add(polarityContext);
                }
            }
        }

        /// <summary>
        /// A new list is built on each read and holds only the three setting ids handled below.
        /// </summary>
        public override IList<long> ParameterIdList => new List<long>
        {
            PARAM_ID_IO_INTERRUPT,
            PARAM_ID_IO_FILTER,
            PARAM_ID_IO_POLARITY
        };

        /// <summary>
        /// Update Deviceobject
        /// </summary>
        public override void UpdateConfigurableComponent(long parameterId, string identifier, Object value)
        {
            // A null value, an unknown parameter id or a value that fails to parse is ignored
            // without any error.
            if (value == null) return;

            if (parameterId == PARAM_ID_IO_INTERRUPT)
            {
                if (!int.TryParse(value.ToString(), out var val)) return;

                UpdateConfigurableComponent(identifier, val, InterruptSettings);
            }
            else if (parameterId == PARAM_ID_IO_FILTER)
            {
                // Filter values are parsed as unsigned, so text such as "-1" fails here and
                // nothing changes, whereas interrupt and polarity values accept negative integers.
                if (!uint.TryParse(value.ToString(), out var val)) return;

                UpdateConfigurableComponent(identifier, val, FilterSettings);
            }
            else if (parameterId == PARAM_ID_IO_POLARITY)
            {
                if (!int.TryParse(value.ToString(), out var val)) return;

                UpdateConfigurableComponent(identifier, val, PolaritySettings);
            }
        }
    }
}
