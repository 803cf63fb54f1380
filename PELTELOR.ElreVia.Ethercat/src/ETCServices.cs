// Written for this build: the EtherCAT plug-in's online services of a slave (CoE reads and writes, raw mailbox frames,
// writes of the station alias): each request goes as one service of the controller above the master (its online device),
// laid out as the family's EtherCAT services send it: service group 23, service 1, a complex tag 0x81 holding a data tag 0x01
// (module instance of the master 4 bytes, slave address 2, reference number 16, service type 1) and, when the request has
// data, a data tag 0x03 with it; the reply holds a complex tag 0x81 whose data tag 0x04 carries the answer's data.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    [TypeGuid("{2C9B6E41-7D3A-4F85-B0E2-6A1D9C3F5E78}")]
    public class ETCServices : IETCServices
    {
        public const ushort SERVICE_GROUP = 23;
        public const ushort SERVICE_ETC = 1;
        public const uint TAG_SERVICE = 0x81;
        public const uint TAG_SENDHEADER = 0x01;
        public const uint TAG_SENDDATA = 0x03;
        public const uint TAG_RECEIVEDATA = 0x04;

        IOnlineDevice _onlineDevice;

        public Guid MasterGuid { get; set; }

        public Guid SlaveGuid { get; set; }

        public ushort SlaveAddress { get; set; }

        /// <summary>Disconnects from the controller (when connected).</summary>
        public void CloseService()
        {
            try
            {
                if (_onlineDevice != null && _onlineDevice.IsConnected)
                    _onlineDevice.Disconnect();
            }
            finally
            {
                _onlineDevice = null;
            }
        }

        /// <summary>Sends a request to the slave; false when there is no master or no connected controller.</summary>
        public bool SendETCService(ETCOnlineServiceType serviceType, object service, EtcWriterCallback writercallback, EtcReaderCallback readercallback, AsyncCallback serviceEndCallback)
        {
            if (MasterGuid == Guid.Empty)
                return false;
            var etcService = new ETCOnlineService(this)
            {
                ModuleInstance = GetMasterInstance(),
                SlaveAddress = SlaveAddress,
                ServiceType = serviceType,
                Service = service,
                ReferenceNumber = Guid.NewGuid(),
                WriterCallback = writercallback,
                ReaderCallback = readercallback,
                ServiceEndCallback = serviceEndCallback,
            };
            return SendAsyncService(etcService);
        }

        /// <summary>Sends the request (again, e.g. its next segment); false when the controller is not connected.</summary>
        public bool SendAsyncService(IETCOnlineService etcservice)
        {
            if (etcservice == null)
                throw new ArgumentNullException(nameof(etcservice));
            IOnlineDevice device = GetOnlineDevice();
            if (device == null || !device.IsConnected)
                return false;
            ITaggedServiceWriter writer = device.CreateService(SERVICE_GROUP, SERVICE_ETC);
            IComplexNodeWriter request = writer.AddComplexTag(TAG_SERVICE);
            IDataNodeWriter header = request.AddDataTag(TAG_SENDHEADER, ContentAlignment.Align40);
            header.Write(etcservice.ModuleInstance);
            header.Write(etcservice.SlaveAddress);
            header.Write(etcservice.ReferenceNumber.ToByteArray());
            header.Write((byte)etcservice.ServiceType);
            if (etcservice.WriterCallback != null)
            {
                IDataNodeWriter data = request.AddDataTag(TAG_SENDDATA, ContentAlignment.Align40);
                etcservice.WriterCallback(data, etcservice);
            }
            IAsyncResult result = device.BeginExecuteService(writer, OnServiceDone, etcservice);
            if (result != null && result.CompletedSynchronously)
                OnServiceDone(result);
            return true;
        }

        void OnServiceDone(IAsyncResult result)
        {
            IETCOnlineService etcService = result.AsyncState as IETCOnlineService;
            IOnlineDevice device = _onlineDevice;
            if (etcService == null || device == null)
                return;
            bool bFinished = true;
            try
            {
                IServiceReader reply = device.EndExecuteService(result);
                IServiceTagReader data = FindReceiveData(reply);
                if (data != null && etcService.ReaderCallback != null)
                    bFinished = etcService.ReaderCallback(data, etcService);
            }
            catch (Exception)
            {
                bFinished = true;
            }
            if (bFinished)
                etcService.ServiceEndCallback?.Invoke(new ServiceResult(etcService));
        }

        static IServiceTagReader FindReceiveData(IServiceReader reply)
        {
            IServiceTagEnumerator tags = reply.GetEnumerator();
            while (tags.MoveNext())
            {
                if (tags.Current.TagId != TAG_SERVICE)
                    continue;
                IServiceTagEnumerator inner = tags.Current.GetEnumerator();
                while (inner.MoveNext())
                {
                    if (inner.Current.TagId == TAG_RECEIVEDATA)
                        return inner.Current;
                }
            }
            return null;
        }

        /// <summary>The online device of the controller above the master (connected on the first request).</summary>
        IOnlineDevice GetOnlineDevice()
        {
            if (_onlineDevice != null)
                return _onlineDevice;
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return null;
            IMetaObjectStub plc = APEnvironment.DeviceMgr.GetPlcDevice(project.Handle, MasterGuid);
            if (plc == null)
                return null;
            _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(plc.ObjectGuid);
            if (_onlineDevice != null && !_onlineDevice.IsConnected)
            {
                try
                {
                    _onlineDevice.Connect();
                }
                catch (Exception)
                {
                    _onlineDevice = null;
                }
            }
            return _onlineDevice;
        }

        /// <summary>The module instance of the master (its number among the masters below the controller, from 0).</summary>
        uint GetMasterInstance()
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            IConnector master = project == null ? null : FindMasterConnector(project.Handle);
            uint uiModuleType = 0, uiInstance = 0;
            (master as IIoProvider)?.GetModuleAddress(out uiModuleType, out uiInstance);
            return uiInstance;
        }

        IConnector FindMasterConnector(int nProjectHandle)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, MasterGuid))
                return null;
            IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, MasterGuid).Object as IDeviceObject;
            if (device == null)
                return null;
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ModuleType == ETCHelper.MASTER_MODULE_TYPE)
                    return connector;
            }
            return null;
        }

        /// <summary>The end of a request, handed to the request's callback (its state is the request).</summary>
        class ServiceResult : IAsyncResult
        {
            public ServiceResult(IETCOnlineService service)
            {
                AsyncState = service;
            }

            public object AsyncState { get; }

            public System.Threading.WaitHandle AsyncWaitHandle
            {
                get { return null; }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }

    /// <summary>A request of the EtherCAT online services to one slave.</summary>
    public class ETCOnlineService : IETCOnlineService
    {
        public ETCOnlineService(IETCServices etcService)
        {
            EtcService = etcService;
        }

        public IETCServices EtcService { get; }

        public uint ModuleInstance { get; set; }

        public ushort SlaveAddress { get; set; }

        public ETCOnlineServiceType ServiceType { get; set; }

        public object Service { get; set; }

        public Guid ReferenceNumber { get; set; }

        public EtcWriterCallback WriterCallback { get; set; }

        public EtcReaderCallback ReaderCallback { get; set; }

        public AsyncCallback ServiceEndCallback { get; set; }
    }
}
