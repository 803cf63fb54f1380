using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using Jigfdt.Fdt100;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    public class FdtCommunicationChannel : IFdtCommunicationEvents, IFdtCommunication, IFdtChannel, IFdtChannelSubTopology, IFdtChannelSubTopology2, IFdtComServiceCallback
    {
        #region Members and Properties

        /// <summary>
        /// The ID of the channel (the ObjectGuid of the DTM associated to this)
        /// </summary>
        private string _stChannelID = string.Empty;
        internal string ChannelID
        {
            get
            {
                return _stChannelID;
            }
            set
            {
                _stChannelID = value;
            }
        }
        /// <summary>
        /// A store for all active communication services (one per Invoke Id)
        /// </summary>
        private ComServiceStorage _comServices = new ComServiceStorage();

        IFdtCommunicationEvents _callback;
        Dictionary<Guid, IFdtServiceFactory> _factories;
        List<Guid> _ChildList = new List<Guid>();
        IDeviceObject _deviceObject;
        internal IDeviceObject CommunicationChannelDevice
        {
            get
            {
                return _deviceObject;
            }
        }
        /// <summary>
        /// For FDT Communication Library 1.3
        /// </summary>
        private IOnlineDevice _onlineDevice;
        IFdtComService _fdtComService;
        /// <summary>
        /// Dictionary of channel parameters.keystring: Path of Parameter element + protocol id; value: XML snippet
        /// </summary>
        private Dictionary<string, string> _channelParameters = new Dictionary<string, string>();
        private bool _bIsVerboseMode = false;

        #endregion
        #region Constructors

        public FdtCommunicationChannel(string stChannelID)
        {
            _stChannelID = stChannelID;
        }

        #endregion
        #region Methods

        #region IFdt100CommunicationChannel_1_2

        public void Abort(string fieldbusFrame)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.Aborting, new string[] { fieldbusFrame });
            LogFdtCommunicationMessage(message);
            if (_fdtComService != null)
                _fdtComService.Abort(fieldbusFrame);
        }

        public bool ConnectRequest(IFdtCommunicationEvents callBack, string invokeId, string protocolId, string fieldbusFrame)
        {
            _callback = callBack;
            if (FdtOptionHelper.VerboseMode)
            {
                _bIsVerboseMode = true;
            }
            else
            {
                _bIsVerboseMode = false;
            }
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.ConnectRequest, new string[] { "<callback>", invokeId, protocolId, fieldbusFrame });
            LogFdtCommunicationMessage(message);

            // Create Communication Services
            if (_factories == null)
                GetFDTFactories();
            Guid protocol = new Guid(protocolId);
            IFdtServiceFactory factory;
            _factories.TryGetValue(protocol, out factory);
            if (factory != null)
            {
                IFdtComService comService = null;
                if (factory is IFdtServiceFactory2)
                {
                    // call the IFdtServiceFactory2 interface to CreateFdtService
                    comService = ((IFdtServiceFactory2)factory).CreateFdtService(_deviceObject, this);
                }
                else
                {
                    // call the IFdtServiceFactory interface to CreateFdtService
                    comService = factory.CreateFdtService(_deviceObject);
                }
                if (comService != null)
                {
                    _comServices.AddNewComServiceToStorage(comService, callBack, invokeId);

                    if (_onlineDevice == null)
                    {
                        try
                        {
                            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(_deviceObject.MetaObject.ProjectHandle, _deviceObject.MetaObject.ParentObjectGuid);
                            while (mo != null)
                            {
                                if (mo.ParentObjectGuid == Guid.Empty)
                                {
                                    _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(mo.ObjectGuid);
                                    break;
                                }
                                mo = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
                            }
                        }
                        catch { }
                    }

                    if (comService is IFdtComService2)
                    {
                        return ((IFdtComService2)comService).ConnectRequest(this, invokeId, fieldbusFrame, _onlineDevice);
                    }
                    else
                        return comService.ConnectRequest(this, invokeId, fieldbusFrame);
                }
            }
            return false;
        }

        public bool DisconnectRequest(string invokeId, string fieldbusFrame)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.DisconnectRequest, new string[] { invokeId, fieldbusFrame });
            LogFdtCommunicationMessage(message);
            IFdtComService comService = _comServices.FindComService(invokeId, fieldbusFrame);
            return comService != null && comService.DisConnectRequest(invokeId, fieldbusFrame);
        }

        public string GetSupportedProtocols()
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.GetSupportedProtocols);
            LogFdtCommunicationMessage(message);

            GetFDTFactories();

            StringWriter strWriter = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(strWriter);
            xmlWriter.Formatting = Formatting.Indented;
            xmlWriter.WriteStartDocument();

            xmlWriter.WriteStartElement("FDT");
            xmlWriter.WriteAttributeString("xmlns", "x-schema:DTMProtocolsSchema.xml");
            xmlWriter.WriteAttributeString("xmlns:fdt", "x-schema:FDTDataTypesSchema.xml");
            xmlWriter.WriteStartElement("fdt:BusCategories");

            Guid busCategory;
            string busCategoryName;
            string communicationType;

            foreach (IFdtServiceFactory factory in _factories.Values)
            {
                if (factory.GetMatch(_deviceObject))
                {
                    factory.GetSupportedProtocol(out busCategory, out busCategoryName, out communicationType);

                    xmlWriter.WriteStartElement("fdt:BusCategory");
                    xmlWriter.WriteAttributeString("busCategoryName", busCategoryName);
                    xmlWriter.WriteAttributeString("busCategory", busCategory.ToString().ToUpperInvariant());
                    xmlWriter.WriteStartElement("fdt:CommunicationTypeEntry");
                    xmlWriter.WriteAttributeString("communicationType", communicationType);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }
            }

            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndDocument();
            return strWriter.ToString();
        }

        public bool SequenceBegin(string fieldbusFrame)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.SequenceBegin, new string[] { fieldbusFrame });
            LogFdtCommunicationMessage(message);
            return true;
        }

        public bool SequenceEnd(string fieldbusFrame)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.SequenceEnd, new string[] { fieldbusFrame });
            LogFdtCommunicationMessage(message);
            return true;
        }

        public bool SequenceStart(string fieldbusFrame)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.SequenceStart, new string[] { fieldbusFrame });
            LogFdtCommunicationMessage(message);
            return true;
        }

        public bool TransactionRequest(string invokeId, string fieldbusFrame)
        {
            if (_bIsVerboseMode)
            {
                FdtCommunicationMessage message = null;
                if (APEnvironment.FrameForm.InvokeRequired)
                {
                    message = new FdtCommunicationMessage("[CommThread] " + Strings.TransactionRequest, new string[] { invokeId, fieldbusFrame });
                }
                else
                {
                    message = new FdtCommunicationMessage("[MainThread] " + Strings.TransactionRequest, new string[] { invokeId, fieldbusFrame });
                }
                LogFdtCommunicationMessage(message);
            }
            bool bResult = false;
            IFdtComService comService = _comServices.FindComService(invokeId, fieldbusFrame);
            if (comService != null)
            {
                bResult = comService.TransactionRequest(invokeId, fieldbusFrame);
                if (!bResult)
                    _comServices.RemoveInvokeIDFromComService(invokeId);
            }
            return bResult;
        }

        public string GetChannelParameters(string parameterPath, string protocolId)
        {
            string key = string.Format("{0}|{1}", parameterPath, protocolId);
            string value;
            _channelParameters.TryGetValue(key, out value);
            if (value == null)
            {
                return string.Empty;
            }
            else
            {
                return value;
            }
        }

        public string GetChannelPath()
        {
            return string.Empty;   // default Channel Path
        }

        public bool SetChannelParameters(string parameterPath, string protocolId, string XmlDocument)
        {
            string key = string.Format("{0}|{1}", parameterPath, protocolId);
            _channelParameters[key] = XmlDocument;
            return true;
        }

        #endregion
        #region IFdtCommunicationCallback

        public void OnAbort(string communicationReference)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.OnAbort, new string[] { communicationReference });
            LogFdtCommunicationMessage(message);
            try
            {
                IFdtCommunicationEvents comCallback = _comServices.FindCallbackByComRef(string.Empty, communicationReference);  // invokeId empty, because we search by communication reference
                if (comCallback != null)
                {
                    comCallback.OnAbort(communicationReference);
                }
            }
            catch (Exception ex)
            {
                message = new FdtCommunicationMessage(Strings.ExceptionOnAbort, new string[] { ex.ToString() }, Severity.Error);
                LogFdtCommunicationMessage(message);
                throw ex;
            }
        }

        public void OnConnectResponse(string invokeId, string response)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.ConnectResponse, new string[] { invokeId, response });
            LogFdtCommunicationMessage(message);
            try
            {
                _comServices.FindAndUpdateCallback(response, invokeId).OnConnectResponse(invokeId, response);
            }
            catch (Exception ex)
            {
                message = new FdtCommunicationMessage(Strings.ExceptionOnConnectRequest, new string[] { ex.ToString() }, Severity.Error);
                LogFdtCommunicationMessage(message);
                throw ex;
            }
        }

        public void OnDisconnectResponse(string invokeId, string response)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.DisconnectResponse, new string[] { invokeId, response });
            LogFdtCommunicationMessage(message);
            try
            {
                _comServices.FindCallback(invokeId, response).OnDisconnectResponse(invokeId, response);

                //if sequence was OK, the ComService remains in Connected-State and can be disconnected by the DTM
                //later on
                _comServices.DeleteObsoleteComServiceFromStorage(response);
            }
            catch (Exception ex)
            {
                message = new FdtCommunicationMessage(Strings.ExceptionOnDisonnectRequest, new string[] { ex.ToString() }, Severity.Error);
                LogFdtCommunicationMessage(message);
                throw ex;
            }
        }

        public void OnTransactionResponse(string invokeId, string response)
        {
            FdtCommunicationMessage message = null;
            if (_bIsVerboseMode)
            {
                if (APEnvironment.FrameForm.InvokeRequired)
                {
                    message = new FdtCommunicationMessage("[CommThread] " + Strings.TransactionResponse, new string[] { invokeId, response });
                }
                else
                {
                    message = new FdtCommunicationMessage("[MainThread] " + Strings.TransactionResponse, new string[] { invokeId, response });
                }
                LogFdtCommunicationMessage(message);
            }
            try
            {
                IFdtCommunicationEvents callback = _comServices.FindCallback(invokeId, response);
                if (callback != null)
                {
                    callback.OnTransactionResponse(invokeId, response);
#if TRACE
                    System.Diagnostics.Debug.WriteLine(System.DateTime.Now.Second.ToString() + ":" + System.DateTime.Now.Millisecond.ToString() + " OnTransResp: AFTER SUCCESSFUL DTM CALLBACK " + invokeId.ToString());
#endif
                }
            }
            catch (Exception ex)
            {
#if TRACE
                System.Diagnostics.Debug.WriteLine(System.DateTime.Now.Second.ToString() + ":" + System.DateTime.Now.Millisecond.ToString() + " OnTransResp: AFTER FAILED DTM CALLBACK " + ex.Message);
#endif
                message = new FdtCommunicationMessage(Strings.ExceptionOnTransactionResponse, new string[] { ex.ToString() }, Severity.Error);
                LogFdtCommunicationMessage(message);
                throw ex;
            }
        }

        public void OnAddChild(string childsystemTag)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.AddingChild, new string[] { childsystemTag });
            LogFdtCommunicationMessage(message);
        }

        public void OnRemoveChild(string childsystemTag)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.RemovingChild, new string[] { childsystemTag });
            LogFdtCommunicationMessage(message);
        }

        public bool ScanRequest(string invokeId)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.ScanRequest, new string[] { invokeId });
            LogFdtCommunicationMessage(message);
            return true;
        }

        public bool ValidateAddChild(string childsystemTag)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.ValidateAddChild, new string[] { childsystemTag });
            LogFdtCommunicationMessage(message);

            GetFDTFactories();
            foreach (IFdtServiceFactory factory in _factories.Values)
            {
                if (factory.GetMatch(_deviceObject))
                {
                    return true;
                }
            }
            return false;
        }

        public bool ValidateRemoveChild(string childsystemTag)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.ValidateRemoveChild, new string[] { childsystemTag });
            LogFdtCommunicationMessage(message);
            return true;
        }

        public string SetChildrenAdresses(string dtmDeviceList)
        {
            FdtCommunicationMessage message = new FdtCommunicationMessage(Strings.SettingChildAddresses, new string[] { dtmDeviceList });
            LogFdtCommunicationMessage(message);
            return string.Empty;
        }

        #endregion
        #region FdtComServiceCallback

        private delegate void AddMessageInPrimaryDelegate(IMessageCategory category, FdtCommunicationMessage message);

        /// <summary>
        /// Gets the FDT DeviceObject for the FDT channel.
        /// </summary>
        /// <returns>true if found.</returns>
        // Since IDeviceObject was introduced last time, we rely on device object Guid still being present in channel manager.
        // This means that links/connections to FDT Nodes must be still present upon compile.
        private bool GetFDTDeviceObject()
        {
            int hProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (_deviceObject == null || _deviceObject.MetaObject == null || _deviceObject.MetaObject.ProjectHandle != hProject)
            {
                Guid guidObject = new Guid(_stChannelID);
                if (APEnvironment.ObjectMgr.ExistsObject(hProject, guidObject))
                {
                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(hProject, guidObject);
                    if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    {
                        _deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(hProject, guidObject).Object as IDeviceObject;
                        if (_deviceObject == null)
                        {
                            // device object not found!
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// helper function to get the FDT factories
        /// </summary>
        private void GetFDTFactories()
        {
            GetFDTDeviceObject();

            if (_factories == null)
                _factories = APEnvironment.CreateFdtServiceFactories().ToDictionary(f => f.GetBusCategory);
        }

        private void AddMessageInPrimary(IMessageCategory category, FdtCommunicationMessage message)
        {
            APEnvironment.MessageStorage.AddMessage(category, message);
        }

        internal void LogFdtCommunicationMessage(FdtCommunicationMessage message)
        {
            if (_bIsVerboseMode)
            {
                try
                {
                    APEnvironment.Engine.InvokeInPrimaryThread(new AddMessageInPrimaryDelegate(AddMessageInPrimary), new object[] { FdtCommunicationMessageCategory.Singleton, message }, true);
                }
                catch { }
            }
        }
        #region Obsolete methods signatures
        // Method signature is obsolete, but we leave the implementation in place for legacy support
        public void ConnectResponse(string stInvokeId, string stResponse)
        {
            OnConnectResponse(stInvokeId, stResponse);
        }

        // Method signature is obsolete, but we leave the implementation in place for legacy support
        public void DisconnectResponse(string stInvokeId, string stResponse)
        {
            OnDisconnectResponse(stInvokeId, stResponse);
        }
        // Method signature is obsolete, but we leave the implementation in place for legacy support
        public void TransactionResponse(string stInvokeId, string stResponse)
        {
            OnTransactionResponse(stInvokeId, stResponse);
        }

        public void TransactionAbort(string stCommunicationReference)
        {
            OnAbort(stCommunicationReference);
        }
        #endregion
        #endregion
        #endregion
    }
}
