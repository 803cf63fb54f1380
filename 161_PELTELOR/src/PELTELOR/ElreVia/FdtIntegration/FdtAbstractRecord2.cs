/*
 * Backs one device record for the FDT container by reading and writing data kept on a device
 * object through the object manager. Custom attributes are stored as a string parameter in the
 * device parameter set. DTM data and engineering data are stored as meta-object properties, and
 * older parameter or property forms are read as a fallback and removed on save. Most loads and
 * saves first refresh the project handle and then go through GetDeviceObject, which caches the
 * meta object in _metaObject. Save writes a modifiable cached object back and clears the cache.
 * Subclasses supply the parameter ID and name, the engineering-data property type and the factory
 * for that property.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
    using System;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;
    using OEMFDTContainer.Runtime;
    using OEMFDTContainer.Runtime.Callbacks;

    internal abstract class FdtAbstractRecord2
    {
        /// <summary>
        /// Parameter name passed to AddParameter when SaveCustomAttributes creates the
        /// custom-attributes parameter for the first time.
        /// </summary>
        protected abstract string CustomAttributesString { get; }

        protected abstract string DTMDataString { get; }

        protected abstract string EngineeringDataString { get; }

        /// <summary>
        /// Key of the custom-attributes parameter, used for every lookup, add and remove in the
        /// device parameter set.
        /// </summary>
        protected abstract long CustomAttributesId { get; }

        protected abstract long DTMDataId { get; }

        protected abstract long EngineeringDataId { get; }

        /// <summary>
        /// Builds the property that SaveEngineeringData attaches to the meta object. It receives
        /// the record ID, the raw bytes, the device's dtmProgID attribute, and the parent GUID and
        /// project ID carried over from any existing property.
        /// </summary>
        protected abstract IObjectProperty CreateObjectProperty(string stId, byte[] engineeringData, string stProgID, Guid commDtmGuid, string stProjectID);

        /// <summary>
        /// Property type that LoadEngineeringData looks up on the object stub and that
        /// SaveEngineeringData removes when it is given null.
        /// </summary>
        protected abstract Guid ObjectPropertyTypeGuid { get; }

        /// <summary>
        /// Only stores the IDs; no object is fetched until a load or save runs.
        /// </summary>
        internal FdtAbstractRecord2(string stId, int nProjectHandle, Guid objectGuid)
        {
            this._stId = stId;
            this._nProjectHandle = nProjectHandle;
            this._objectGuid = objectGuid;
        }

        #region Implementation of IDTMRecord2, IDBRecord2

        /// <summary>
        /// DTMID and NodeID return the same ID, so one record can be looked up either as a DTM
        /// record or as a topology node.
        /// </summary>
        public string DTMID { get { return _stId; } }

        public string NodeID { get { return _stId; } }

        /// <summary>
        /// Reads through GetDeviceObject(false), which reuses any cached meta object, whether it is
        /// read-only or modifiable. Returns an empty string, not null, when the parameter is
        /// absent.
        /// </summary>
        public string LoadCustomAttributes()
        {
            // The handle is taken from FdtHelper on each call, so the constructor's handle only
            // matters until the first access.
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
            bool bNeedToSave;
            IDeviceObject deviceObject = GetDeviceObject(false, out bNeedToSave);

            Debug.Assert(deviceObject != null);

            if (deviceObject.DeviceParameterSet.Contains(CustomAttributesId))
            {
                return (deviceObject.DeviceParameterSet.GetParameter(CustomAttributesId) as IDataElement).Value;
            }

            return String.Empty;
        }

        /// <summary>
        /// Prefers the Base64 parameter, which SaveDTMData removes, and otherwise returns the bytes
        /// of an FdtDataProperty2. Any exception, such as a null device object or malformed Base64,
        /// is logged and yields null.
        /// </summary>
        public byte[] LoadDTMData()
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
            try
            {
                bool bNeedToSave;
                IDeviceObject deviceObject = GetDeviceObject(false, out bNeedToSave);

                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_DTMDATA))
                {
                    // Example: a stored value of "AQID" decodes to the three bytes 1, 2, 3.
                    return Convert.FromBase64String((deviceObject.DeviceParameterSet.GetParameter(FdtConstants.PARAM_ID_DTMDATA) as IDataElement).Value);
                }
                else if (deviceObject.MetaObject.GetProperty(FdtConstants.GUID_DTM_DATA_PROPERTY_2) is FdtDataProperty2 prop)
                {
                    return prop.DtmData;
                }
            }
            catch
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorLoadingDtmData);
            }

            return null;
        }

        /// <summary>
        /// Reads only the meta-object stub, so the _metaObject cache is neither used nor filled.
        /// Returns null when the object does not exist or when the property is missing or of
        /// another type.
        /// </summary>
        public byte[] LoadEngineeringData()
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();

            if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);

                Debug.Assert(metaObjectStub != null);

                IEngineeringDataObjectProperty engineeringDataObjectProperty = metaObjectStub.GetProperty(ObjectPropertyTypeGuid) as IEngineeringDataObjectProperty;

                if (engineeringDataObjectProperty != null)
                {
                    return engineeringDataObjectProperty.EngineeringData;
                }
            }

            return null;
        }

        public void SaveCustomAttributes(string xmlCustomAttributes)
        {
            this._nProjectHandle = FdtHelper.GetFdtProjectHandle();

            // Returning early on an equal value avoids opening the object for modification. With
            // no parameter stored, LoadCustomAttributes gives "", so an empty input returns here,
            // while null goes on to RemoveParameter.
            if (LoadCustomAttributes() == xmlCustomAttributes)
                return;

            bool bNeedToSave = true;
            // bNeedToSave comes back false when the object is open in a connector editor frame. In
            // that case the editor's device object is changed and Save is skipped.
            IDeviceObject deviceObject = GetDeviceObject(true, out bNeedToSave);

            Debug.Assert(deviceObject != null);

            if (!String.IsNullOrEmpty(xmlCustomAttributes))
            {
                if (!deviceObject.DeviceParameterSet.Contains(CustomAttributesId))
                {
                    // The parameter is added as a read-write string and, if it is an IParameter5,
                    // is excluded from download.
                    if (deviceObject.DeviceParameterSet.AddParameter(CustomAttributesId, CustomAttributesString, AccessRight.ReadWrite, AccessRight.None, ChannelType.None, "std:STRING") is IParameter5 param)
                        param.SetDownload(false);
                }

                (deviceObject.DeviceParameterSet.GetParameter(CustomAttributesId) as IDataElement).Value = xmlCustomAttributes;
            }
            else
            {
                // A null or empty value removes the parameter instead of storing an empty string.
                deviceObject.DeviceParameterSet.RemoveParameter(CustomAttributesId);
            }

            if (bNeedToSave)
                Save();
        }

        /// <summary>
        /// Stores the bytes as an FdtDataProperty2 and drops both the older GUID_DTM_DATA_PROPERTY
        /// and the Base64 parameter, so a later LoadDTMData finds the property.
        /// </summary>
        public void SaveDTMData(byte[] configData)
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
            bool bNeedToSave = false;
            IDeviceObject deviceObject = GetDeviceObject(false, out bNeedToSave);

            try
            {
                // GetDeviceObject overwrites this flag. It sets true by default and false only
                // when it returns an editor frame's device object.
                bNeedToSave = true;
                deviceObject = GetDeviceObject(true, out bNeedToSave);

                // A null configData leaves any existing data property in place; only the parameter
                // form is then removed.
                if (configData != null && deviceObject != null && deviceObject.MetaObject != null)
                {
                    FdtDataProperty2 dataProperty = new FdtDataProperty2(configData);
                    deviceObject.MetaObject.AddProperty(dataProperty);
                    deviceObject.MetaObject.RemoveProperty(FdtConstants.GUID_DTM_DATA_PROPERTY);
                }

                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_DTMDATA))
                {
                    deviceObject.DeviceParameterSet.RemoveParameter(FdtConstants.PARAM_ID_DTMDATA);
                }

                if (bNeedToSave)
                    Save();
            }
            catch
            {
                // Exceptions are logged here and not rethrown to the container.
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorSavingDtmData);
            }
        }

        public void SaveEngineeringData(byte[] engineeringData)
        {
            // Returns without any change when the object does not exist under the currently stored
            // _nProjectHandle.
            if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
                return;

            bool bNeedToSave = true;
            IDeviceObject deviceObject = GetDeviceObject(true, out bNeedToSave);

            Debug.Assert(deviceObject != null);

            if (engineeringData != null)
            {
                if (deviceObject != null && deviceObject.MetaObject != null)
                {
                    var commDtmGuid = Guid.Empty;
                    var projectID = String.Empty;

                    // An existing FdtObjectProperty2 supplies the parent DTM GUID and project ID,
                    // and the older DTMObjectProperty is dropped. Otherwise the older property
                    // supplies them. When neither exists, Guid.Empty and an empty project ID are
                    // passed on.
                    if (deviceObject.MetaObject.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) is FdtObjectProperty2 property)
                    {
                        commDtmGuid = property.ParentDtmGuid;
                        projectID = property.ProjectID;
                        deviceObject.MetaObject.RemoveProperty(FdtConstants.GUID_DTMOBJECTPROPERTY);
                    }
                    else
                    {
                        if (deviceObject.MetaObject.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY) is DTMObjectProperty prop)
                        {
                            commDtmGuid = prop.ParentDtmGuid;
                            projectID = prop.ProjectID;
                        }
                    }

                    var dtmObjectProperty = CreateObjectProperty(_stId, engineeringData, deviceObject.Attributes["dtmProgID"], commDtmGuid, projectID);

                    // Instance data is attached only when the created property is an
                    // FdtObjectProperty2 and InstanceData has already been read or set. Its
                    // records are updated first, and IsSaveNeeded is cleared because the property
                    // now carries them.
                    if (dtmObjectProperty is FdtObjectProperty2 && _instanceData != null)
                    {
                        // Make sure that the Instance Record is saved with the Property
                        _instanceData.UpdateInstanceRecordsPriorToSaving();
                        ((FdtObjectProperty2)dtmObjectProperty).InstanceData = _instanceData;
                        _instanceData.IsSaveNeeded = false;
                    }
                    deviceObject.MetaObject.AddProperty(dtmObjectProperty);
                }
            }
            else
            {
                // A null input removes both the current property type and the older
                // DTMObjectProperty.
                deviceObject.MetaObject.RemoveProperty(ObjectPropertyTypeGuid);
                deviceObject.MetaObject.RemoveProperty(FdtConstants.GUID_DTMOBJECTPROPERTY);
            }

            if (bNeedToSave)
                Save();
        }

        public OEMFDTContainer.Runtime.Callbacks.IDTMInstanceData InstanceData
        {
            get
            {
                // Created on first read and filled from the stored object, using the handle and
                // GUID held at that moment.
                if (_instanceData == null)
                {
                    _instanceData = new FdtInstanceData2();
                    _instanceData.UpdateInstanceRecordsAfterLoading(_nProjectHandle, _objectGuid);
                }
                return _instanceData;
            }
            set
            {
                // Null clears the cache, so the next get reloads from the object.
                if (value == null)
                {
                    _instanceData = null;
                    return;
                }

                // An FdtInstanceData2 is kept by reference, not copied.
                if (value is FdtInstanceData2)
                {
                    _instanceData = value as FdtInstanceData2;
                    return;
                }
                else
                {
                    // Otherwise convert to FdtInstanceData2
                    _instanceData = new FdtInstanceData2();
                    // Any other implementation is copied into a fresh FdtInstanceData2, keeping
                    // its format ID.
                    _instanceData.FormatId = value.FormatId;

                    try
                    {
                        if (value.Count() > 0)
                        {
                            // The copy starts empty, and each record is added by key and then
                            // written through the same index i.
                            for (int i = 0; i < value.Count(); i++)
                            {
                                _instanceData.AddRecord(value[i].Key);
                                _instanceData[i].WriteData(value[i].ReadData());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure while copying is logged, and the partly filled copy stays as
                        // the current instance data.
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, "InstanceData_Setter", e.Message);
                    }
                }
            }
        }

        public OEMFDTContainer.Runtime.Callbacks.DBRecordEvents2 Events
        {
            get
            {
                return _dbRecordEvents;
            }
        }

        /// <summary>
        /// Reports a lock only while a modifiable meta object is cached, that is, between a
        /// modifying GetDeviceObject call and the next Save.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                if (_metaObject == null)
                    return false;

                return _metaObject.IsToModify;
            }
        }

        /// <summary>
        /// Always grants the lock and reports no other holder. It only remembers the user for
        /// data-changed events.
        /// </summary>
        public bool Lock(OEMFDTContainer.Runtime.UserInformation userInformation, out OEMFDTContainer.Runtime.UserInformation lockedByUser)
        {
            _userInformation = userInformation;
            lockedByUser = null;
            return true;
        }

        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            _dbRecordEvents.OnDataChanged(this, _userInformation, changedData, changeInfo);
        }

        public void Unlock()
        {
            // Writes any pending modification before forgetting the user.
            Save();
            _userInformation = null;
        }

        #endregion

        /// <summary>
        /// Writes back only a modifiable cached object. It then clears the cache in every case, so
        /// the next access fetches the object again.
        /// </summary>
        private void Save()
        {
            if (_metaObject != null && (_metaObject.IsToModify))
            {
                APEnvironment.ObjectMgr.SetObject(_metaObject, true, null);
            }

            _metaObject = null;
        }

        /// <summary>
        /// For modification, reuses a cached modifiable object. Otherwise, unless a frame project
        /// conversion is pending, it returns the device object of an open connector editor frame on
        /// this object, leaving _metaObject unchanged. Failing that, it fetches the object to
        /// modify. For reading, any cached object is reused. Returns null when the fetch fails or
        /// the object is not an IDeviceObject.
        /// </summary>
        private IDeviceObject GetDeviceObject(bool bToModify, out bool bNeedToSave)
        {
            IMetaObject metaObjectBase = null;
            bNeedToSave = true;

            if (bToModify)
            {
                if (_metaObject != null && (_metaObject.IsToModify))
                {
                    metaObjectBase = _metaObject;
                }
                else
                {
                    try
                    {
                        // Get Guid and check DeviceEditor Frames. If not open in a Frame, Get Object to Modify as usual; 
                        // otherwise use existing DeviceObject and flag bNeedToSave with false

                        bool bUseObject = false;
                        IConnectorEditorFrame connectorEditorFrame = null;

                        if (FdtIntegration.Singleton.PendingFrameProjectConversionGuid == Guid.Empty)
                        {
                            foreach (IEditor editorFrame in APEnvironment.Engine.EditorManager.GetEditors())
                            {
                                if (editorFrame.ObjectGuid == _objectGuid && editorFrame is IConnectorEditorFrame frame)
                                {
                                    connectorEditorFrame = frame;
                                    bUseObject = true;
                                    break;
                                }
                            }
                        }
                        if (!bUseObject)
                        {
                            _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                            metaObjectBase = _metaObject;
                        }
                        else
                        {
                            bNeedToSave = false;
                            return connectorEditorFrame.GetAssociatedDeviceObject(true);
                        }
                    }
                    catch
                    {
                        // Any exception while searching editors or opening the object becomes a
                        // null result for the caller.
                        metaObjectBase = null;
                    }
                }
            }
            else
            {
                // A read reuses whatever is cached, including an object already opened for
                // modification.
                if (_metaObject != null)
                {
                    metaObjectBase = _metaObject;
                }
                else
                {
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
                    metaObjectBase = _metaObject;
                }
            }

            if (metaObjectBase != null)
                return metaObjectBase.Object as IDeviceObject;

            return null;
        }

        /// <summary>
        /// Events object exposed to the container. TriggerDataChangedEvent raises OnDataChanged on
        /// it with the user remembered by Lock.
        /// </summary>
        private readonly DBRecordEvents2 _dbRecordEvents = new DBRecordEvents2();
        #region fields
        private string _stId;
        private int _nProjectHandle;
        private Guid _objectGuid;
        /// <summary>
        /// Cached meta object shared by loads and saves. It may be read-only or opened for
        /// modification, and Save clears it.
        /// </summary>
        private IMetaObject _metaObject;
        private OEMFDTContainer.Runtime.UserInformation _userInformation;
        #endregion
        /// <summary>
        /// Instance data created on demand; SaveEngineeringData attaches it to the object property.
        /// </summary>
        private FdtInstanceData2 _instanceData;
    }
}
