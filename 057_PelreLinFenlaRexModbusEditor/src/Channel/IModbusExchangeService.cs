using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// The Interface is used to manage the Exchange function (ID Range from 31001 to 31100)
    /// </summary>
    public interface IModbusExchangeService : IChannelServiceBase
    {
        /// <summary>
        /// Maximum modbus exchange number
        /// </summary>
        UInt32 MaxChannelNumber { get; }

        /// <summary>
        /// Initialize Service
        /// </summary>
        /// <param name="maxNumber">the maximum number of channels which is specified in DDF file</param>
        void Init(UInt32 maxNumber, UInt32 readLocalStartAddr, UInt32 writeLocalStartAddr);

        /// <summary>
        /// Create a channel with specific parameters.
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <param name="item">The item to be created, consists of parameter ID, number of channel, name, remote station number, remote address, etc.</param>
        /// <returns>True if channel is created, otherwise false</returns>
        bool CreateSlaveChannel(IConnector conn, IModbusExchangeModel item);

        /// <summary>
        ///  Update the channel with specific parameters.
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <param name="item">Updated item. If the Connector already contains parameters with the specified key, then the existing parameters will be overwritten.</param>
        void UpdateSlaveChannel(IConnector conn, IModbusExchangeModel item);

        /// <summary>
        /// Remove a channel with specific parameters.
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <param name="item">The item to be deleted, consists of parameter ID, number of channel, name, remote station number, remote address, etc.</param>
        void RemoveChannelParameters(IConnector conn, IModbusExchangeItem item);

        /// <summary>
        /// Read the slave channels
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <returns>normal item(s) is read from Connector and returns it to the caller</returns>
        IList<IModbusExchangeItem> LoadSlaveChannels(IConnector conn);

        /// <summary>
        /// Validates pasted exchange items; false rejects the whole list.
        /// </summary>
        bool IsLegalChannel(IList<IModbusExchangeItem> copyItems);

        /// <summary>
        /// Get the minimum and maximum Station Id range of the device, because each device manufacturer may have different Station Id configurations.
        /// </summary>
        /// <param name="min">minimum Station Id</param>
        /// <param name="max">maximum Station Id</param>
        /// <returns>True if the validation is successful, otherwise false</returns>
        bool GetStationIdRange(IConnector conn, IModbusExchangeItem item, out int min, out int max);

        /// <summary>
        /// Remove all modbus exchange IO mapping.
        /// </summary>
        void RemoveAllIOMapping(IConnector conn);

        /// <summary>
        /// Add existing modbus exchange IO mapping
        /// </summary>
        /// <param name="removeExisting">whether to remove existing mappings</param>
        void AddExistingIOMapping(IConnector conn, bool removeExisting);

        /// <summary>
        /// Since one modbus exchange can be assigned up to 10 local addresses, the local addresses need to be re-assigned after remove an exchange
        /// </summary>
        void ReassignLocalAddrAfterParamID(IConnector conn, UInt32 paramId);

        /// <summary>
        /// Assign the check sum for Connector.
        /// </summary>
        void AssignCheckSum(IConnector conn);

        /// <summary>
        /// An instance of IFCAccess interface
        /// </summary>
        IFCAccess FCAccessInstance { get; }

        /// <summary>
        /// An instance of IUtilities interface
        /// </summary>
        IUtilities UtilitiesInstance { get; }

        /// <summary>
        /// Create a modbus channel access type
        /// </summary>
        IModbusChannelAccessTypeItem CreateModbusChannelAccessTypeItem(FCAccessType accessType);

        /// <summary>
        /// Create a modbus channel register type
        /// </summary>
        IModbusChannelRegisterItem CreateModbusChannelRegisterItem(RegisterType registerType);

        /// <summary>
        /// Get IO mapping input length
        /// </summary>
        UInt32 GetInputIOMappingLength(IList<IModbusExchangeItem> items);

        /// <summary>
        /// Get IO mapping output length
        /// </summary>
        UInt32 GetOutputIOMappingLength(IList<IModbusExchangeItem> items);
    }
}
