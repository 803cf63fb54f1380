/*
 * Sends an ETC request to a slave through the online connection of the root device that owns the
 * configured master, and passes the replies back to caller callbacks. SendETCService finds that
 * root by walking parent links from MasterGuid and computes the master's instance number among
 * same-type devices. It fills an ETCOnlineService state object and hands it to SendAsyncService,
 * which connects, builds a tagged request and starts it asynchronously. EtcCallback parses the
 * reply, resubmits the same state through a short timer while the device reports "in progress",
 * and ends the request once the reader callback accepts a matching response. The cached online
 * device and the closed flag are shared by all these paths, and lockObj guards them only while
 * connecting and closing.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.CoEParameterEditor.CoEOnlineService
{
    internal class ETCServices
    {
        /// <summary>
        /// Identity token given to SharedConnect and later to SharedDisconnect, so the same token
        /// releases the shared connection it took.
        /// </summary>
        private readonly object _connectObject = new object();
        private readonly object lockObj = new object();
        /// <summary>
        /// Records that SharedConnect was used, so CloseService calls the matching disconnect
        /// method.
        /// </summary>
        private bool _bSharedConnect;
        private IOnlineDevice3 _onlineDevice;
        /// <summary>
        /// Refreshed on each send, each timer resend and each reply the reader callback does not
        /// accept; exposed through StartTime.
        /// </summary>
        private DateTime _startTime;
        /// <summary>
        /// Set by CloseService; once true, GetOnlineDevice and SendAsyncService no longer connect
        /// or send.
        /// </summary>
        private bool _closed;

        public ETCServices() { }

        public Guid MasterGuid { get; set; }

        public Guid SlaveGuid { get; set; }

        public ushort SlaveAddress { get; set; }

        public DateTime StartTime => _startTime;

        /// <summary>
        /// Follows ParentObjectGuid upward until it is Guid.Empty and returns that topmost stub.
        /// For example, a master under a coupler under a controller yields the controller's stub.
        /// Returns null when there is no primary project.
        /// </summary>
        private IMetaObjectStub GetHost()
        {
            IProject currentProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (currentProject == null)
                return null;

            var projectHandle = currentProject.Handle;
            var masterStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, MasterGuid);

            var parent = Guid.Empty;
            while ((parent = masterStub.ParentObjectGuid) != Guid.Empty)
                masterStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parent);

            return masterStub;
        }

        /// <summary>
        /// Fetches the host's online device once and caches it; does nothing when it is already
        /// cached or the service is closed. Any failure of the lookup becomes
        /// DeviceNotConnectedException. If the result is not an IOnlineDevice3, the field stays
        /// null, and SendAsyncService then throws.
        /// </summary>
        private void GetOnlineDevice()
        {
            if (_onlineDevice != null || _closed)
                return;

            var host = GetHost();

            if (host == null || host.ObjectGuid == Guid.Empty)
                throw new NoGateWayException();
            
            try
            {
                _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(host.ObjectGuid) as IOnlineDevice3;
            }catch
            {
                throw new DeviceNotConnectedException(string.Empty);
            }
        }

        /// <summary>
        /// The finally block clears the device and sets _closed even when disconnecting throws or
        /// no device was ever obtained, so later sends return false instead of reusing the old
        /// connection.
        /// </summary>
        public void CloseService()
        {
            lock (lockObj)
            {
                try
                {
                    if (_onlineDevice == null)
                        return;

                    if (_bSharedConnect)
                    {
                        _onlineDevice.SharedDisconnect(_connectObject);
                    }
                    else     
                    {
                        _onlineDevice.Disconnect();
                    }
                }
                finally
                {
                    _onlineDevice = null;
                    _closed = true;
                }
            }
        }

        /// <summary>
        /// Returns false without sending when MasterGuid is empty or there is no project; otherwise
        /// returns the result of SendAsyncService. It can throw NoGateWayException or
        /// DeviceNotConnectedException.
        /// </summary>
        public bool SendETCService(OnlineServiceTypes serviceType, object service, ETCWriterCallback writercallback, ETCReaderCallback readercallback, AsyncCallback ServiceEndCallback)
        {
            if (MasterGuid == Guid.Empty)
                return false;

            //this is one service pack for DIAStudio & Engineering 's sync, Copied from PDO-Editor
            ETCOnlineService asyncState = new ETCOnlineService(this);

            var host = GetHost();
            if (host == null)
                return false;
            var masterDevice = APEnvironment.ObjectMgr.GetObjectToRead(host.ProjectHandle, host.ObjectGuid);

            var profileDevice = APEnvironment.ObjectMgr.GetObjectToRead(host.ProjectHandle, MasterGuid);

            // The root object is passed as the tree to search, and the object for MasterGuid is
            // the device whose instance is counted.
            asyncState.ModuleInstance = CalcInstance((masterDevice.Object as IDeviceObject), profileDevice.Object as IDeviceObject);

            asyncState.SlaveAddress = SlaveAddress;
            asyncState.ServiceType = serviceType;
            asyncState.Service = service;
            asyncState.WriterCallback = writercallback;
            asyncState.ReaderCallback = readercallback;
            asyncState.ServiceEndCallback = ServiceEndCallback;

            // Must run before SendAsyncService, which only works with the cached device.
            GetOnlineDevice();

            _startTime = DateTime.Now;

            return SendAsyncService(asyncState);
        }

        /// <summary>
        /// Under the lock, a disconnected device is first given a shared connection; an exclusive
        /// Connect is tried only if that did not connect it. The final connection check runs
        /// outside the lock.
        /// </summary>
        public bool SendAsyncService(ETCOnlineService etcService)
        {
            lock (lockObj)
            {
                if (_closed)
                    return false;

                if (_onlineDevice != null)
                {
                    if (_onlineDevice.IsConnected == false)
                    {
                        _onlineDevice.SharedConnect(_connectObject);
                        _bSharedConnect = true;
                    }

                    if (_onlineDevice.IsConnected == false)
                        _onlineDevice.Connect();
                }
            }

            if (_onlineDevice == null || _onlineDevice.IsConnected == false)
                throw new DeviceNotConnectedException(string.Empty);

            //soap service you can check it at Engineering's file SOAPService.cs 
            const int EOE_SERVICE_CODE = 0x17;
            const int EOE_SERVICE_VERSION = 1;
            // Request layout: complex tag 0x0081 holds a data tag with instance, slave address,
            // the 16-byte reference number and the service type byte, padded with zeros. An
            // optional data tag 0x0003 follows, and the writer callback fills it.
            ITaggedServiceWriter serviceWriter = _onlineDevice.CreateService(EOE_SERVICE_CODE, EOE_SERVICE_VERSION);
            const int SERVICE_OD_TAG = 0x0081;
            IComplexNodeWriter serviceTag = serviceWriter.AddComplexTag(SERVICE_OD_TAG);
            const int ETC_OD_TAG = 0x0001;
            IDataNodeWriter writer = serviceTag.AddDataTag(ETC_OD_TAG, ContentAlignment.Align40);
            writer.Write(etcService.ModuleInstance);
            writer.Write(etcService.SlaveAddress);
            writer.Write(etcService.ReferenceNumber.ToByteArray());
            writer.Write((byte)etcService.ServiceType);
            writer.AlignWithFillByte(0x00);
            const int ETC_SERVICE_DATA_TAG = 0x0003;
            if (etcService.WriterCallback != null)
            {
                IDataNodeWriter ETCDataTag = serviceTag.AddDataTag(ETC_SERVICE_DATA_TAG, ContentAlignment.Align40);
                etcService.WriterCallback(ETCDataTag, etcService);
                ETCDataTag.AlignWithFillByte(0x00);
            }
            // When the call completes synchronously, EtcCallback is invoked directly on this
            // thread with the result.
            IAsyncResult result = _onlineDevice.BeginExecuteService(serviceWriter, EtcCallback, etcService);
            if (result.CompletedSynchronously)
                EtcCallback(result);

            return true;
        }

        /// <summary>
        /// Returns false only when the status tag reports "in progress" and a resend has been
        /// scheduled. On abort or timeout it calls ServiceEndCallback with null, yet still returns
        /// true, so the reply tags are parsed further.
        /// </summary>
        private bool ProcessDataTags(IServiceTagReader serviceTagReader, ETCOnlineService asyncState)
        {
            const int DOWNLOAD_TAG_ID = 0xFF7F;
            if (serviceTagReader.IsDataTag && serviceTagReader.TagId == DOWNLOAD_TAG_ID)
            {
                var value=serviceTagReader.ReadUShort();
                if (value == 0x0301 || value == 0x0302)//abort or timeout
                {
                    asyncState.ServiceEndCallback?.Invoke(null);
                }
                if (value == 0x000A)//In progress
                {
                    //Resubmit again ,otherwise break with timeout
                    System.Windows.Forms.Timer resentTimer;
                    // A Windows Forms timer raises Tick through a message loop; it waits 10 ms,
                    // and its Tag carries the state to resend.
                    resentTimer = new System.Windows.Forms.Timer();
                    resentTimer.Interval = 10;
                    resentTimer.Tick+=new EventHandler(resentTimer_Tick);
                    resentTimer.Tag=asyncState;
                    resentTimer.Start();
                    return false;
                }
            }
            return true;
        }

        //one request may cross multi response , must copy DataTag as each response return!!!!
        private bool ProcessServiceTags(IServiceTagReader serviceTagReader, ETCOnlineService asyncState)
        {
            // Scans the children of complex tag 0x0081. The reference-number tag must come before
            // the data tag, because the data is handed to ReaderCallback only when the last
            // reference number read equals this request's. Bytes that do not form a Guid are
            // skipped, leaving the earlier value. The result is the reader callback's last answer,
            // or false.
            Guid referenceNumber = Guid.Empty;
            bool bEtcResponse = false;
            const int ETC_OD_TAG = 0x0081;
            const int ETC_SERVICE_REFERENCE_NUMBER_TAG = 0x0002;
            const int ETC_SERVICE_DATA_TAG = 0x0004;
            if (serviceTagReader.IsDataTag == false && serviceTagReader.TagId == ETC_OD_TAG)//ComplexTag 
            {
                foreach (IServiceTagReader firstLevelNodeReader in serviceTagReader)
                {
                    if (firstLevelNodeReader.IsDataTag)
                    {
                        if (firstLevelNodeReader.TagId == ETC_SERVICE_REFERENCE_NUMBER_TAG)
                        {
                            try
                            {
                                referenceNumber = new Guid(firstLevelNodeReader.ReadBytes());
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                        }
                        else if (firstLevelNodeReader.TagId == ETC_SERVICE_DATA_TAG)
                        {
                            if (asyncState.ReaderCallback != null && asyncState.ReferenceNumber == referenceNumber)
                                bEtcResponse = asyncState.ReaderCallback(firstLevelNodeReader, asyncState);
                         }
                    }
                    else
                        continue;
                }
            }

            return bEtcResponse;
        }

        /// <summary>
        /// A reply that arrives after CloseService is ignored. Only DeviceNotConnectedException is
        /// caught and logged; other exceptions propagate to the caller.
        /// </summary>
        private void EtcCallback(IAsyncResult result)
        {
            try
            {
                if (_onlineDevice == null)
                    return;

                InnerEtcCallback(result);
            }
            catch (DeviceNotConnectedException ex)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), ex.Message, null);
            }
        }

        private void InnerEtcCallback(IAsyncResult result)
        {
            ETCOnlineService asyncState = result.AsyncState as ETCOnlineService;

            IServiceReader pReader = _onlineDevice.EndExecuteService(result);

            bool bEtcResponse = false;
            if (pReader != null)
            {
                foreach (IServiceTagReader node in pReader)
                {
                    // A resend has been scheduled, so this reply neither ends the request nor
                    // refreshes _startTime here.
                    if(!ProcessDataTags(node, asyncState))
                    {
                        return;
                    }

                    bEtcResponse=ProcessServiceTags(node,asyncState);

                    // Stops at the first tag the reader callback accepts.
                    if (bEtcResponse)
                        break;
                }
            }

            // A reply that was not accepted keeps the request open and only refreshes _startTime.
            if (!bEtcResponse)
                _startTime = DateTime.Now;

            if (bEtcResponse && asyncState.ServiceEndCallback != null)
                asyncState.ServiceEndCallback(result);
        }

        /// <summary>
        /// Unsubscribes and stops first, so each timer fires only once. The resend is skipped when
        /// the service is closed or disconnected. Otherwise the same state object, with its same
        /// reference number, is sent again, so the next reply still matches.
        /// </summary>
        private void resentTimer_Tick(object sender, EventArgs e)
        {
            if (!(sender is System.Windows.Forms.Timer))
                return;

            System.Windows.Forms.Timer resender = sender as System.Windows.Forms.Timer;
            resender.Tick -= new EventHandler(resentTimer_Tick);
            resender.Stop();

            if (!(resender.Tag is ETCOnlineService) || _onlineDevice == null)
                return;

            ETCOnlineService data = resender.Tag as ETCOnlineService;
            if (!_onlineDevice.IsConnected)
                return;

            _startTime = DateTime.Now;
            SendAsyncService(data);
        }

        /// <summary>
        /// Returns the master's zero-based position among providers with the same TypeId in
        /// depth-first order, the root included. Example: if devices A and B, both of type X,
        /// precede a type-X master, the counter for X goes 0 then 1, and the result is 1+1=2. If
        /// the master is the first of its type, the entry is null and the result is 0. For a slot
        /// object, the TypeId of the device inside the slot is used.
        /// </summary>
        private uint CalcInstance(IDeviceObject host, IObject masterDevice)
        {
            Hashtable htInstanceCounter = new Hashtable();
            CalcInstance(host as IIoProvider, masterDevice.MetaObject.ObjectGuid, htInstanceCounter);
            object typeIdInstance = masterDevice is ISlotDeviceObject ? htInstanceCounter[(((masterDevice as ISlotDeviceObject).GetDeviceObject()) as IIoProvider).TypeId] : htInstanceCounter[(masterDevice as IIoProvider).TypeId];
            if (typeIdInstance == null)
                return 0;
            return (uint)(typeIdInstance) + 1;
        }

        /// <summary>
        /// Counts each provider before descending into its children and stops without counting once
        /// the master is reached; true tells callers to stop the search.
        /// </summary>
        private bool CalcInstance(IIoProvider ioProvider, Guid masterObjectGuid, Hashtable htInstanceCounter)
        {
            if (ioProvider.GetMetaObject().ObjectGuid == masterObjectGuid)
                return true;

            object currentCounter = htInstanceCounter[ioProvider.TypeId];
            uint nextCounter = (currentCounter == null) ? 0 : (uint)(currentCounter) + 1;
            htInstanceCounter[ioProvider.TypeId] = nextCounter;

            foreach (IIoProvider child in ioProvider.Children)
            {
                if (CalcInstance(child, masterObjectGuid, htInstanceCounter))
                    return true;
            }

            return false;
        }
    }
}
