using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>
    /// Settings for the ordinary digital IO: interrupts, filters, polarity, output select and input
    /// function type.
    /// </summary>
    public interface IDigitalIOConfig : IDeviceObjectProvider
    {
        IList<IInterruptConfig> InterruptSettings { get; }
        IList<IFilterConfig> FilterSettings { get; }
        IList<IPolarityConfig> PolaritySettings { get; }
        IList<IDOSelectConfig> DOSelectSettings { get; }
        IList<IDIFuncTypeConfig> DIFuncTypeSettings { get; }

        /// <summary>
        /// Reads the settings from the device parameters; returns whether loading succeeded.
        /// </summary>
        bool LoadConfiguration();

        /// <summary>
        /// return all parameter id
        /// </summary>
        IList<long> ParameterIdList { get; }

        /// <summary>
        /// it will update both InterruptSettings and Parameter Value.
        /// </summary>
        void UpdateConfigurableComponent(long parameterId, string identifier, object value);

        /// <summary>
        /// it will update only Paramete Value.
        /// </summary>
        void UpdateParameter(long parameterId, object value);

    }
}
