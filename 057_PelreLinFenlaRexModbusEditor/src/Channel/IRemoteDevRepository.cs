using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public interface IRemoteDevRepository
    {
        #region Init
        /// <summary>
        /// Takes several parameter IDs combined into one string, as an alternative to a single
        /// start ID.
        /// </summary>
        void Init(IConnector connector, string combinedParameterIds);

        /// <summary>
        /// Start Param ID, for example, 10101
        /// </summary>
        void Init(IConnector connector, Int32 startParamId);
        #endregion

        #region Functions
        /// <summary>
        /// Function codes offered for polling channels on the given remote device type.
        /// </summary>
        IList<FCAccessType> GetFCAccessTypes(string remoteDeviceType);

        /// <summary>
        /// Function codes allowed for initial channels, which can be a smaller set than
        /// GetFCAccessTypes.
        /// </summary>
        IList<FCAccessType> GetInitFCAccessTypes(string remoteDeviceType);

        /// <summary>
        /// Get the read register type and write register type based on the access type
        /// </summary>
        bool GetRegisterTypes(string remoteDeviceType, FCAccessType accessType, out IList<RegisterType> readRegisters, out IList<RegisterType> writeRegisters);

        /// <summary>
        /// Get all offset limitations for the slave device based on the received register type
        /// </summary>
        IList<OffsetLimitation> GetOffsetLimitations(string remoteDeviceType, string registerTypeString);

        /// <summary>
        /// Get correct register by the given read and write three-layer mapping offsets
        /// </summary>
        /// <returns>True if successful, false if failure</returns>
        bool ConvertOffsetToRegister(string remoteDeviceType, FCAccessType accessType, UInt32 offset, out RegisterType registerType, out UInt32 offsetForUI);

        /// <summary>
        /// Get device mapping unit, read and write three-layer mapping offsets
        /// </summary>
        /// <returns>None, Byte, Word or DWORD enum</returns>
        MappingUnit GetDeviceMappingUnit(string remoteDeviceType, FCAccessType fcAccessType, string registerType);
        #endregion

        #region Get Min/Max
        /// <summary>
        /// The min and max length for this access type on this device; both are out values and are
        /// set even when nothing matches.
        /// </summary>
        void GetLengthLimitation(string remoteDeviceType, FCAccessType accessType, out int min, out int max);

        /// <summary>
        /// Default upper bound for an initial channel value of this function code.
        /// </summary>
        int GetInitChannelMaxDefaultValue(FCAccessType accessType);

        /// <summary>
        /// Get the maximum address for the slave device based on the received register type
        /// </summary>
        UInt32 GetDeviceMaxAddress(string remoteDeviceType, RegisterType registerType);
        #endregion

        #region Address Conversion
        /// <summary>
        /// Gets the starting device address (ex: 0x2000) of this register type
        /// </summary>
        UInt32 GetDevAddressFromRegister(string remoteDeviceType, string registerTypeString, UInt32 offset);
        #endregion

        #region Special Functions
        /// <summary>
        /// False means devType has no series entry, so the series-specific lookups cannot be used
        /// for it.
        /// </summary>
        bool HasDevSeries(string devType);
        #endregion
    }
}
