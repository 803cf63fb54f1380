/*
 * Sends ETC online service requests for one master and slave over a device connection that is
 * opened when needed. SendETCService builds a request from the host object of MasterGuid.
 * SendAsyncService then connects, picks a command group and passes the request to a handler, whose
 * callback sends replies back through EtcCallback. The device, host stub, handler, calculator and
 * selector are each resolved on first use and cached. CloseService drops the connection, the
 * handler and the device, so the next send resolves them again.
 */
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface.EtherCAT;
using PelreLin.FenlaRex.Core.Interface.Services;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messenging;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.ProjectModel;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.DeviceEditorEthercat;

using PelreLin.FenlaRex.Core.Utilities;
using System;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <inheritdoc />
    [TypeGuid("{5426635F-2909-4C4A-A663-03B5B5AE4B64}")]
    public partial class ETCServices
        : IETCServices
    {
        /// <summary>
        /// Built by the EtcServiceHandler property with whatever device is current at that moment.
        /// CloseService and Dispose clear it, so a later send builds a new handler around a freshly
        /// resolved device.
        /// </summary>
        protected IEtcServiceHandler _etcServiceHandler;
        private IOnlineDevice _onlineDevice;
        private IMetaObjectStub _hostMetaObjStub;
        private ILogWrapper _logger;
        private IModuleInstanceCalculator _moduleInstanceCalculator;
        private IEtcCommandGroupSelector _etcCommandGroupSelector;
        /// <summary>
        /// Token passed to SharedConnect. While it is non-null, CloseService releases the
        /// connection with SharedDisconnect on this same token instead of a plain disconnect.
        /// </summary>
        private Object _connectObject;
        /// <summary>
        /// True only when Connect itself opened a plain connection, so CloseService does not
        /// disconnect a device that was already connected before Connect ran.
        /// </summary>
        private bool _plainConnected;

        /// <summary>
        /// ETCOnlineService 서비스에 지정된 마스터의 GUID를 가져옵니다.
        /// </summary>
        public Guid MasterGuid { get; set; }

        /// <summary>
        /// ETC Slave에 지정된 GUID를 가져옵니다.
        /// </summary>
        public Guid SlaveGuid { get; set; }

        /// <summary>
        /// ETC Sserver 모듈 인스턴스에 대한 슬레이브의 MDP(기계 방향 위치)를 가져옵니다.
        /// </summary>
        public ushort SlaveAddress { get; set; }

        /// <inheritdoc />
        public ETCServices() { }

        /// <inheritdoc />
        public ETCServices(IOnlineDevice onlineDevice, IEtcCommandGroupSelector cmdGroupSelector)
        {
            // A device passed in here is used as it is; the OnlineDevice property only looks one
            // up from the host object while this field is null.
            _onlineDevice = onlineDevice;
            EtcCmdGroupSelector = cmdGroupSelector;
        }

        /// <summary>
        /// ETC 서버에 연결된 ETC 서비스를 닫습니다.
        /// </summary>
        public void CloseService()
        {
            try
            {
                if (_connectObject != null)
                {
                    // If the device does not implement IOnlineDevice3, the token is still cleared
                    // without any disconnect call.
                    IOnlineDevice3 onlineDevice = _onlineDevice as IOnlineDevice3;
                    onlineDevice?.SharedDisconnect(_connectObject);
                    _connectObject = null;
                }
                else if (_plainConnected)
                {
                    // Without a token, a plain connection opened here is disconnected outright.
                    _plainConnected = false;
                    _onlineDevice?.Disconnect();
                }
            }
            catch (Exception ex)
            {
                // The error is only logged. The finally block still runs, so the handler and the
                // device reference are dropped even when disconnecting throws.
                this.Logger.Error(this.ToTypeFullName(), ex.Message);
            }
            finally
            {
                _etcServiceHandler?.Dispose();
                _etcServiceHandler = null;
                // Clearing the device makes the OnlineDevice property look it up again from the
                // host object on the next connect, even when the device first came from the
                // constructor.
                _onlineDevice = null;
            }
        }

        /// <summary>
        /// Returns null when no host object is found for MasterGuid. Otherwise it fills a new
        /// request with the module instance computed from the host's project handle, object GUID
        /// and MasterGuid, plus the slave address and the caller's type, payload and callbacks.
        /// </summary>
        private IETCOnlineService CreateEtcOnlineService(ETCOnlineServiceType serviceType, object service, EtcWriterCallback writerCallback, EtcReaderCallback readerCallback, AsyncCallback ServiceEndCallback)
        {
            var etcService = new ETCOnlineService(this);
            var metaObjectStub = this.HostMetaObjectStub;
            if (metaObjectStub == null)
            {
                return null;
            }
            etcService.ModuleInstance = this.ModuleInstanceCalculator.Calculate(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid, MasterGuid);
            etcService.SlaveAddress = SlaveAddress;
            etcService.ServiceType = serviceType;
            etcService.Service = service;
            etcService.WriterCallback = writerCallback;
            etcService.ReaderCallback = readerCallback;
            etcService.ServiceEndCallback = ServiceEndCallback;
            return etcService;
        }

        /// <inheritdoc />
        public bool SendETCService(ETCOnlineServiceType serviceType, object service, EtcWriterCallback writercallback, EtcReaderCallback readercallback, AsyncCallback ServiceEndCallback)
        {
            // With no master set, no host can be found, so the request is refused before anything
            // is built or connected.
            if (MasterGuid == Guid.Empty)
            {
                return false;
            }

            // If no host object exists, the null request makes SendAsyncService throw
            // ArgumentNullException rather than return false.
            var etcService = CreateEtcOnlineService(serviceType, service, writercallback, readercallback, ServiceEndCallback);
            return SendAsyncService(etcService);
        }

        /// <inheritdoc />
        public bool SendAsyncService(IETCOnlineService etcservice)
        {
            if (etcservice == null)
            {
                throw new ArgumentNullException("etcservice");
            }

            // Connect logs and reports its own failures instead of throwing, so the IsConnected
            // check decides the outcome.
            Connect();

            if (!IsConnected())
            {
                return false;
            }

            // The command group is chosen from the host object. EtcServiceReceiver also comes
            // through this method when it resends a request.
            var cmdGroup = EtcCmdGroupSelector.GetCommandGroup(HostMetaObjectStub);
            // A synchronous completion is processed here, on the caller's thread, and not again in
            // the device's callback. True means the request was sent, not that it was answered.
            IAsyncResult result = EtcServiceHandler.Send(etcservice, cmdGroup, r => { if (!r.CompletedSynchronously) EtcCallback(r); });
            if (result.CompletedSynchronously)
            {
                EtcCallback(result);
            }

            return true;
        }

        /// <summary>
        /// Replies that arrive after CloseService or Dispose are dropped, because the field is null
        /// by then; this does not create a new handler.
        /// </summary>
        private void EtcCallback(IAsyncResult result)
        {
            _etcServiceHandler?.Receive(result);
        }

        protected bool IsConnected()
        {
            if (OnlineDevice == null)
            {
                return false;
            }

            return OnlineDevice.IsConnected;
        }

        /// <summary>
        /// Tries a shared connection first when the device implements IOnlineDevice3. It falls back
        /// to a plain Connect only if the device is still not connected after that.
        /// </summary>
        protected void Connect()
        {
            if (IsConnected())
            {
                return;
            }

            try
            {
                if (OnlineDevice is IOnlineDevice3 onlineDevice)
                {
                    // A fresh token is made on each attempt; CloseService later passes this same
                    // object to SharedDisconnect.
                    _connectObject = new object();
                    onlineDevice.SharedConnect(_connectObject);
                }

                if (!IsConnected())
                {
                    OnlineDevice?.Connect();
                    // Set from the real state after Connect, so a call that leaves the device
                    // offline does not count as a plain connection.
                    _plainConnected = IsConnected();
                }
            }
            catch (Exception ex)
            {
                this.Logger.Error(this.GetCallingMethodName(), ex.Message, ex);
                // Exceptions are logged and shown to the user through the message service; the
                // caller only sees IsConnected return false.
                this.MessageServiceWithKeys.Error(ex.Message, "OnlindeDevice.ConnectException");
            }
        }

        protected virtual IEtcServiceHandler EtcServiceHandler
        {
            get
            {
                // The handler keeps the device it was created with, so it is rebuilt only after
                // CloseService or Dispose clears the field.
                return _etcServiceHandler ?? (_etcServiceHandler = new EtcServiceHander(OnlineDevice, this));
            }
        }

        protected virtual IOnlineDevice OnlineDevice
        {
            get
            {
                // The lookup runs only while the field is null. A failed lookup leaves it null, so
                // the next access tries again.
                if (_onlineDevice == null)
                {
                    IMetaObjectStub metaObjectStub = this.HostMetaObjectStub;
                    // A host with an empty object GUID is never looked up.
                    if (metaObjectStub != null && metaObjectStub.ObjectGuid != Guid.Empty)
                    {
                        try
                        {
                            _onlineDevice = OnlineMgr.GetOnlineDevice(metaObjectStub.ObjectGuid);
                        }
                        catch (Exception ex)
                        {
                            this.Logger.Error(this.GetCallingMethodName(), ex.Message, ex);
                        }
                    }
                }

                return _onlineDevice;
            }
        }

        protected virtual IMetaObjectStub HostMetaObjectStub
        {
            get
            {
                // A null host is not cached and is looked up again on every access. Once found,
                // the host stays cached even if MasterGuid changes, so MasterGuid must be set
                // before the first send.
                return _hostMetaObjStub ?? (_hostMetaObjStub = this.ObjectHelper.GetHost(this.MasterGuid));
            }
        }

        protected virtual ILogWrapper Logger
        {
            get
            {
                return this._logger ?? (this._logger = APEnvironment.LogWrapper);
            }
        }

        protected virtual IOnlineManager OnlineMgr
        {
            get
            {
                // Not cached: each access reads the current manager from APEnvironment, unlike
                // Logger, which keeps the first one it gets.
                return APEnvironment.OnlineMgr;
            }
        }

        protected virtual IObjectManager2 ObjectMgr
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }

        protected virtual IMessageServiceWithKeys MessageServiceWithKeys
        {
            get
            {
                return APEnvironment.MessageService;
            }
        }

        protected virtual IModuleInstanceCalculator ModuleInstanceCalculator
        {
            get
            {
                // A default calculator is created on first use unless one was already set through
                // the private setter.
                return _moduleInstanceCalculator ?? (_moduleInstanceCalculator = new ModuleInstanceCalculator());
            }

            private set
            {
                _moduleInstanceCalculator = value;
            }
        }

        protected virtual IEtcCommandGroupSelector EtcCmdGroupSelector
        {
            get
            {
                // A default selector is created when the parameterless constructor was used or a
                // null selector was passed in.
                return _etcCommandGroupSelector ?? (_etcCommandGroupSelector = new EtcCommandGroupSelector());
            }

            private set
            {
                _etcCommandGroupSelector = value;
            }
        }

        protected virtual IObjectHelper ObjectHelper
        {
            get
            {
                return APEnvironment.ObjectHelper;
            }
        }
    }
}
