// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (the online services a DTM's communication goes through: a PROFIBUS master of a controller).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// Sends the PROFIBUS services of a DTM's communication to the controller above the master device (the project's top
    /// device), as FDT services of the controller's online device (through the FDT communication manager's sender,
    /// addressed to the master: module id = the master connector's module type, instance = its connector id).
    /// <para>
    /// The service's data (this build's own layout, bytes in order): read 0 = bus address, api, slot, index; write 2 = bus
    /// address, api, slot, index, length, data; read diagnosis 4 = bus address; read master state 6 = nothing; DP-V1
    /// connect 8 = bus address, api. The reply data: the service type + 1, a status (0 done, 1 unknown service, 2 no
    /// licence), then: 7 = master state; 9 = bus address, api, error code (4); 1 and 5 = bus address (1: api, slot,
    /// index), error code (4), complete size (2, most significant first), packet offset (2), packet size, the packet; 3 =
    /// bus address, api, slot, index, error code (4). A reply in packets finishes with its last packet.
    /// </para>
    /// The status of the reply becomes the service's result (Finished, UnknownService, NoLicense) before the caller's end
    /// callback runs; a controller that can't be reached ends the service with a null result.
    /// </summary>
    internal class ProfibusOnlineService
    {
        internal const byte SERVICE_READ = 0;
        internal const byte SERVICE_WRITE = 2;
        internal const byte SERVICE_READ_DIAGNOSIS = 4;
        internal const byte SERVICE_READ_MASTER_DPV0 = 6;
        internal const byte SERVICE_CONNECT_DPV1 = 8;

        internal const byte STATUS_DONE = 0;
        internal const byte STATUS_UNKNOWN_SERVICE = 1;
        internal const byte STATUS_NO_LICENSE = 2;

        readonly IDeviceObject _device;
        IFdtAsyncService _sender;

        /// <summary>The status each service's reply gave (by service), until its end callback runs.</summary>
        readonly Dictionary<IFdtService, byte> _replyStatus = new Dictionary<IFdtService, byte>();

        public ProfibusOnlineService(IDeviceObject device)
        {
            _device = device;
        }

        public bool ProfibusReadMasterRequestDPV0(Guid call, AsyncCallback serviceEnd)
        {
            return Send(call, SERVICE_READ_MASTER_DPV0, new byte[0], serviceEnd);
        }

        public bool ProfibusReadMasterRequestDPV1(byte byBusAddress, byte byApi, Guid call, AsyncCallback serviceEnd)
        {
            return Send(call, SERVICE_CONNECT_DPV1, new[] { byBusAddress, byApi }, serviceEnd);
        }

        public bool ProfibusReadRequest(byte byBusAddress, byte byApi, Guid call, byte bySlot, byte byIndex, AsyncCallback serviceEnd)
        {
            return Send(call, SERVICE_READ, new[] { byBusAddress, byApi, bySlot, byIndex }, serviceEnd);
        }

        public bool ProfibusWriteRequest(byte byBusAddress, byte byApi, Guid call, byte bySlot, byte byIndex, byte[] abyData, AsyncCallback serviceEnd)
        {
            abyData = abyData ?? new byte[0];
            if (abyData.Length > byte.MaxValue)
                throw new ArgumentException("A PROFIBUS write takes at most 255 bytes.", "abyData");
            byte[] data = new byte[5 + abyData.Length];
            data[0] = byBusAddress;
            data[1] = byApi;
            data[2] = bySlot;
            data[3] = byIndex;
            data[4] = (byte)abyData.Length;
            Array.Copy(abyData, 0, data, 5, abyData.Length);
            return Send(call, SERVICE_WRITE, data, serviceEnd);
        }

        public bool ProfibusReadRequestDiagnosis(byte byBusAddress, Guid call, AsyncCallback serviceEnd)
        {
            return Send(call, SERVICE_READ_DIAGNOSIS, new[] { byBusAddress }, serviceEnd);
        }

        /// <summary>Ends the connection to the controller the services went through.</summary>
        public void Disconnect()
        {
            if (_sender != null)
                _sender.CloseService();
        }

        bool Send(Guid call, byte byServiceType, byte[] data, AsyncCallback serviceEnd)
        {
            IConnector master = MasterConnector();
            IMetaObject controller = Controller();
            if (master == null || controller == null)
                return false;
            if (_sender == null)
                _sender = APEnvironment.CreateFdtAsyncService();
            IFdtService service = _sender.CreateService((uint)master.ModuleType, (uint)Math.Max(0, master.ConnectorId), call, (FdtServiceTypes)byServiceType,
                (writer, s) => writer.Write(data),
                ReadReply,
                result => OnServiceEnd(result, serviceEnd));
            service.FieldbusService = NewFieldbusService(byServiceType, data);
            return _sender.SendAsyncService(APEnvironment.OnlineMgr.GetOnlineDevice(controller.ObjectGuid), service);
        }

        /// <summary>The object that answers the service's reply (its service type is that of the request; the reply sets it).</summary>
        static object NewFieldbusService(byte byServiceType, byte[] data)
        {
            switch (byServiceType)
            {
                case SERVICE_READ_MASTER_DPV0:
                    return new ProfibusMasterServiceDPV0 { byServiceType = byServiceType };
                case SERVICE_CONNECT_DPV1:
                    return new ProfibusMasterServiceDPV1 { byServiceType = byServiceType, byBusAddress = data[0], byApi = data[1] };
                default:
                    ProfibusService service = new ProfibusService { byServiceType = byServiceType, byBusAddress = data[0] };
                    if (data.Length >= 4)
                    {
                        service.byApi = data[1];
                        service.bySlot = data[2];
                        service.byIndex = data[3];
                    }
                    return service;
            }
        }

        internal const byte STATUS_BAD_REPLY = 0xFF;

        /// <summary>Reads one reply into the service's fieldbus service; true when the service is finished (also when the reply can't be read: a fieldbus error).</summary>
        bool ReadReply(IServiceTagReader reader, IFdtService service)
        {
            try
            {
                return ReadReply(reader.ReadBytes(), service);
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is InvalidCastException)
            {
                lock (_replyStatus)
                    _replyStatus[service] = STATUS_BAD_REPLY;
                return true;
            }
        }

        bool ReadReply(byte[] reply, IFdtService service)
        {
            if (reply.Length < 2)
                throw new FormatException("The PROFIBUS master's reply is too short.");
            lock (_replyStatus)
                _replyStatus[service] = reply[1];
            if (reply[1] != STATUS_DONE)
                return true;
            byte byType = reply[0];
            int nPos = 2;
            switch (byType)
            {
                case SERVICE_READ_MASTER_DPV0 + 1:
                    {
                        ProfibusMasterServiceDPV0 master = (ProfibusMasterServiceDPV0)service.FieldbusService;
                        master.byServiceType = byType;
                        master.ProfibusMasterState = reply[nPos];
                        return true;
                    }
                case SERVICE_CONNECT_DPV1 + 1:
                    {
                        ProfibusMasterServiceDPV1 connect = (ProfibusMasterServiceDPV1)service.FieldbusService;
                        connect.byServiceType = byType;
                        connect.byBusAddress = reply[nPos++];
                        connect.byApi = reply[nPos++];
                        connect.abyErrorCode = Take(reply, ref nPos, 4);
                        return true;
                    }
                case SERVICE_READ + 1:
                case SERVICE_WRITE + 1:
                case SERVICE_READ_DIAGNOSIS + 1:
                    {
                        ProfibusService data = (ProfibusService)service.FieldbusService;
                        data.byServiceType = byType;
                        data.byBusAddress = reply[nPos++];
                        if (byType != SERVICE_READ_DIAGNOSIS + 1)
                        {
                            data.byApi = reply[nPos++];
                            data.bySlot = reply[nPos++];
                            data.byIndex = reply[nPos++];
                        }
                        data.abyErrorCode = Take(reply, ref nPos, 4);
                        if (byType == SERVICE_WRITE + 1)
                            return true;
                        data.uiCompleteDataSize = (ushort)((reply[nPos] << 8) | reply[nPos + 1]);
                        data.uiPacketOffset = (ushort)((reply[nPos + 2] << 8) | reply[nPos + 3]);
                        data.byPacketSize = reply[nPos + 4];
                        nPos += 5;
                        byte[] packet = Take(reply, ref nPos, data.byPacketSize);
                        if (data.abyData == null || data.abyData.Length != data.uiCompleteDataSize)
                            data.abyData = new byte[data.uiCompleteDataSize];
                        Array.Copy(packet, 0, data.abyData, data.uiPacketOffset, Math.Min(packet.Length, data.abyData.Length - data.uiPacketOffset));
                        return data.uiPacketOffset + data.byPacketSize >= data.uiCompleteDataSize;
                    }
                default:
                    throw new FormatException("The PROFIBUS master answered with an unknown service type " + byType + ".");
            }
        }

        /// <summary>Gives the service the result of its reply's status, then hands it to the caller.</summary>
        void OnServiceEnd(IAsyncResult result, AsyncCallback serviceEnd)
        {
            IFdtService service = result == null ? null : result.AsyncState as IFdtService;
            if (service != null)
            {
                byte byStatus;
                bool bReplied;
                lock (_replyStatus)
                {
                    bReplied = _replyStatus.TryGetValue(service, out byStatus);
                    _replyStatus.Remove(service);
                }
                if (bReplied)
                {
                    switch (byStatus)
                    {
                        case STATUS_DONE:
                            service.ServiceResult = FdtServiceResults.Finished;
                            break;
                        case STATUS_UNKNOWN_SERVICE:
                            service.ServiceResult = FdtServiceResults.UnknownService;
                            break;
                        case STATUS_NO_LICENSE:
                            service.ServiceResult = FdtServiceResults.NoLicense;
                            break;
                        default:
                            service.ServiceResult = FdtServiceResults.FieldbusError;
                            break;
                    }
                }
            }
            if (serviceEnd != null)
                serviceEnd(result);
        }

        static byte[] Take(byte[] data, ref int nPos, int nCount)
        {
            if (nPos + nCount > data.Length)
                throw new FormatException("The PROFIBUS master's reply is too short.");
            byte[] part = new byte[nCount];
            Array.Copy(data, nPos, part, 0, nCount);
            nPos += nCount;
            return part;
        }

        /// <summary>The device's connector of the PROFIBUS master (its bus).</summary>
        IConnector MasterConnector()
        {
            if (_device == null)
                return null;
            foreach (IConnector connector in _device.Connectors)
            {
                if (connector.ModuleType == ModuleType.PROFIBUS)
                    return connector;
            }
            return null;
        }

        /// <summary>The controller the master belongs to: the top device above it in the project (the device itself at the top).</summary>
        IMetaObject Controller()
        {
            IMetaObject metaObject = _device.MetaObject;
            if (metaObject == null)
                return null;
            while (metaObject.ParentObjectGuid != Guid.Empty)
            {
                IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
                if (!(parent.Object is IDeviceObject))
                    break;
                metaObject = parent;
            }
            return metaObject;
        }
    }
}
