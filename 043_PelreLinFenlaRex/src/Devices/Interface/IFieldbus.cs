using System;

namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>
    /// Fieldbus interface. This interface represent the actual fieldbus
    /// in the device. Note that it does not get instantiated without
    /// connection, this means we can have a fieldbus in the device without
    /// any connection.
    /// </summary>
    public interface IFieldbus : IDeltaObject
    {
        #region interface properties
        string DisplayName { get; set; }
        FBusType Type { get; set; }
        /// <summary>
        /// The unique name is what connections store in FieldbusUniqueName.
        /// </summary>
        string UniqueName { get; set; }
        /// <summary>
        /// Read-only, unlike the other members, so the factory or the implementation assigns it.
        /// </summary>
        int FieldbusNumber { get; }
        #endregion
    }
}
