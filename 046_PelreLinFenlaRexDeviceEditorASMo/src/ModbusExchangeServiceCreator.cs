/*
 * Creates a Modbus exchange service for a device object through APEnvironment, initialises it with
 * local read and write start addresses chosen by the device's slot index, and attaches a
 * remote-device repository bound to one of the device's connectors.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    internal class ModbusExchangeServiceCreator
    {
        /// <summary>
        /// connId is matched against ConnectorId, not against list position; if nothing matches,
        /// the null connector is still passed on to the repository's Init.
        /// </summary>
        internal ModbusEditor.Channel.IModbusExchangeService CreateModbusExchangeService(IDeviceObject devObj, int connId)
        {
            var connector = GetConnector(devObj, connId);
            return CreateModbusExchangeService(devObj, connector);
        }
        internal ModbusEditor.Channel.IModbusExchangeService CreateModbusExchangeService(IDeviceObject devObj, IConnector connector)
        {
            var exchangeService = APEnvironment.TryCreateModbusExchangeService(TypeGuidConstants.GUID_MODBUS_EXCHANGE_SERVICE_GUID);
            exchangeService.Init(AS00FENLARIA_A.ViewModel.ChannelConstants.MAX_CHANNELS
                , GetReadLocalStartAddress(devObj)
                , GetWriteLocalStartAddress(devObj)
                );
            var remoteDevRepo = APEnvironment.TryCreateRemoteDevRepository(TypeGuidConstants.GUID_MODBUS_CHANNEL_REMOTE_DEVICE_REPO_GUID);
            remoteDevRepo.Init(connector, AS00FENLARIA_A.ViewModel.ChannelConstants.PARAM_REMOTE_DEV_SUPPORT_START_ID);
            // Init runs on the repository before it is attached to the service.
            exchangeService.RemoteDevRepository = remoteDevRepo;
            return exchangeService;
        }
        internal IConnector GetConnector(IDeviceObject devObj, int index)
        {
            // A linear scan that returns the first connector with a matching id, or null when none
            // has it.
            foreach(IConnector connector in devObj.Connectors)
            {
                if(connector.ConnectorId == index)
                {
                    return connector;
                }
            }
            return null;
        }
        private int GetSlotIndex(IDeviceObject devObj)
        {
            IPSNode node = APEnvironment.PSHelper.FindNode(devObj.MetaObject.ObjectGuid, devObj.MetaObject.ProjectHandle);
            // A device with no project-structure node is treated as slot 0.
            if (null == node)
            {
                return 0;
            }
            return node.Index;
        }
        private UInt32 GetReadLocalStartAddress(IDeviceObject devObj)
        {
            // Only a slot index of exactly 1 picks the card-1 addresses, so index 0, index 2 or a
            // missing node all fall back to the card-0 addresses.
            if (1 == GetSlotIndex(devObj)) return AS00FENLARIA_A.ViewModel.ChannelConstants.FUNCCARD_1_READ_LOCAL_START_ADDRESS;
            return AS00FENLARIA_A.ViewModel.ChannelConstants.FUNCCARD_0_READ_LOCAL_START_ADDRESS;
        }
        private UInt32 GetWriteLocalStartAddress(IDeviceObject devObj)
        {
            if (1 == GetSlotIndex(devObj)) return AS00FENLARIA_A.ViewModel.ChannelConstants.FUNCCARD_1_WRITE_LOCAL_START_ADDRESS;
            return AS00FENLARIA_A.ViewModel.ChannelConstants.FUNCCARD_0_WRITE_LOCAL_START_ADDRESS;
        }
    }
}
