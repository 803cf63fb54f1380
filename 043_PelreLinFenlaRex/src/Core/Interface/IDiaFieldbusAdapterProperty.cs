using PelreLin.FenlaRex.Devices.Interface;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Fieldbus adapter description.
    /// </summary>
    public interface IDiaFieldbusAdapterProperty
    {
        /// <summary>
        /// device description.
        /// </summary>
        IDiaDeviceIdentification Id { get; }

        /// <summary>
        /// Fieldbus type.
        /// </summary>
        FBusType FieldbusType { get; }

        /// <summary>
        /// node role.
        /// </summary>
        FieldbusNodeRole NodeRole { get; }

        /// <summary>
        /// device series.
        /// </summary>
        string DeviceSeries { get; }

        /// <summary>
        /// compatible vesion.
        /// </summary>
        string CompatibleVersion { get; }
    }

    /// <summary>
    /// Fieldbus adapter description 2
    /// </summary>
    public interface IDiaFieldbusAdapterProperty2 : IDiaFieldbusAdapterProperty
    {
        /// <summary>
        /// Sub fieldbus adapter description list
        /// Enable to support nested network adapters
        /// </summary>
        IList<IDiaFieldbusAdapterProperty2> SubAdapterPropertyList { get; }

        /// <summary>
        /// Set fieldbus type.
        /// </summary>
        /// <param name="type"></param>
        void SetFieldbusType(FBusType type);
        
        /// <summary>
        /// Update version.
        /// </summary>
        /// <param name="version"></param>
        void UpdateVersion(string version);
    }
}
