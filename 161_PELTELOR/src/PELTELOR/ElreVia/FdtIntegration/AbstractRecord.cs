using System;
using System.Diagnostics;

using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// Backs one FDT record with a project device object. Configuration data, custom attributes and
    /// engineering data live in its parameter set and meta object properties. The meta object stays
    /// cached in _metaObject until Save clears it.
    /// </summary>
    internal abstract class AbstractRecord
    {
        string _stId;
        Int32 _nProjectHandle;
        Guid _objectGuid;
        IMetaObject _metaObject;
        UserInformation _userInformation;

        protected abstract string CustomAttributesString { get; }
        protected abstract string DTMDataString { get; }
        protected abstract string EngineeringDataString { get; }
        protected abstract Int64 CustomAttributesId { get; }
        protected abstract Int64 DTMDataId { get; }
        protected abstract Int64 EngineeringDataId { get; }
        protected abstract IObjectProperty CreateObjectProperty(string stId, byte[] engineeringData, string stProgID, Guid commDtmGuid, string stProjectID);
        protected abstract Guid ObjectPropertyTypeGuid { get; }

        private DBRecordEvents _dbRecordEvents = new DBRecordEvents();

        internal AbstractRecord(string stId, Int32 nProjectHandle, Guid objectGuid)
        {
            _stId = stId;
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }
        
        public string DTMID 
        {
            get
            {
                return _stId;
            }
        }

        /// <summary>
        /// NodeID and DTMID return the same id.
        /// </summary>
        public string NodeID
        {
            get
            {
                return _stId;
            }
        }

        public string LoadCustomAttributes(string dtmID)
        {
            // Most loads and saves re-read the current FDT project handle before touching the
            // device object.
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();

            bool bNeedToSave;
            IDeviceObject deviceObject = GetDeviceObject(false, out bNeedToSave);

            // The device object must be readable here; outside debug builds a null result throws
            // on the next line.
            Debug.Assert(deviceObject != null);

            // do not use an unsigned integer type for the "IDataElementCollection.Contains" call with the custom method identifier 
            // parameter, because the compiler would cast the value to an Int32
            if (deviceObject.DeviceParameterSet.Contains(CustomAttributesId) == true)
            {
                return ((IDataElement)deviceObject.DeviceParameterSet.GetParameter(CustomAttributesId)).Value;
            }
            else
            {
                // An absent parameter reads as an empty string, which SaveCustomAttributes relies
                // on to skip redundant writes.
                return string.Empty;
            }
        }

        public byte[] LoadDTMData(string dtmID)
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
            try
            {
                bool bNeedToSave;
                IDeviceObject deviceObject = GetDeviceObject(false, out bNeedToSave);

                // do not use an unsigned integer type for the "IDataElementCollection.Contains" call with the custom method identifier 
                // parameter, because the compiler would cast the value to an Int32, the value would be to high and the function would always return false
                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_DTMDATA) == true)
                {
                    string dtmData = ((IDataElement)deviceObject.DeviceParameterSet.GetParameter(FdtConstants.PARAM_ID_DTMDATA)).Value;
                    // The parameter holds Base64 text. SaveDTMData removes this parameter, so
                    // later loads take the property branch below.
                    return Convert.FromBase64String(dtmData);
                }

                // work around old 2.3.x projects where the DTMData was part of the metaObject and not part of the DeviceParamterSet
                else
                {
                    DTMDataProperty property = deviceObject.MetaObject.GetProperty(FdtConstants.GUID_DTM_DATA_PROPERTY) as DTMDataProperty;
                    if (property != null)
                    {
                        return property.DtmData;
                    }
                }
            }
            catch
            {
                // Any failure, including a missing device object, is logged and yields null.
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorLoadingDtmData);
            }

            return null;
        }

        public byte[] LoadEngineeringData(string dtmID)
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();

            if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid) == true)
            {
                // Read through the stub; _metaObject is neither used nor changed here.
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
                Debug.Assert(metaObjectStub != null);
                IEngineeringDataObjectProperty property = metaObjectStub.GetProperty(ObjectPropertyTypeGuid) as IEngineeringDataObjectProperty;
                if (property == null)
                {
                    return null;
                }
                else
                {
                    return property.EngineeringData;    
                }
            }

            return null;
        }

        public void SaveCustomAttributes(string dtmID, string xmlCustomAttributes)
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
            // An unchanged value is not written, which avoids an edit-mode checkout and a save.
            if (LoadCustomAttributes(dtmID) == xmlCustomAttributes)
                return;

            bool bNeedToSave = true;
            IDeviceObject deviceObject = GetDeviceObject(true, out bNeedToSave);
            Debug.Assert(deviceObject != null);
            // Null or empty attributes remove the parameter instead of storing an empty string.
            if (!string.IsNullOrEmpty(xmlCustomAttributes))
            {
                if (deviceObject.DeviceParameterSet.Contains(CustomAttributesId) == false)
                {
                    IParameter5 parameter = deviceObject.DeviceParameterSet.AddParameter(CustomAttributesId, CustomAttributesString, AccessRight.ReadWrite, AccessRight.None, ChannelType.None, "std:STRING") as IParameter5;
                    if (parameter != null)
                    {
                        // The parameter is created as a read-write string with download switched
                        // off.
                        parameter.SetDownload(false);
                    }
                }

                ((IDataElement)deviceObject.DeviceParameterSet.GetParameter(CustomAttributesId)).Value = xmlCustomAttributes;
            }
            else
            {
                deviceObject.DeviceParameterSet.RemoveParameter(CustomAttributesId);
            }

            // bNeedToSave is false when an open connector editor supplied the object; the change
            // is then left in that editor's object without saving here.
            if (bNeedToSave) Save();
        }

        public void SaveDTMData(string dtmID, byte[] configData)
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
            bool bNeedToSave = false;
            IDeviceObject deviceObject = GetDeviceObject(false, out bNeedToSave);

            // work around old 2.3.x projects where the DTMData was part of the metaObject and not part of the DeviceParamterSet
            if (deviceObject != null && deviceObject.MetaObject.GetProperty(FdtConstants.GUID_DTM_DATA_PROPERTY) != null)
            {
                // The equality shortcut applies only when the property already exists; otherwise
                // the data is always written.
                if (FdtHelper.ArrayEquals(LoadDTMData(dtmID), configData) == true)
                {
                    return;
                }
            }

            try
            {
                bNeedToSave = true;
                deviceObject = GetDeviceObject(true, out bNeedToSave);

                if (configData != null && deviceObject != null && deviceObject.MetaObject != null)
                {
                    // Configuration data goes into the meta object property. A null configData
                    // adds nothing, but the parameter below is still removed.
                    DTMDataProperty property = new DTMDataProperty(configData);
                    if (property != null)
                    {
                        deviceObject.MetaObject.AddProperty(property);
                    }
                }

                // remove config data from the device editor dtmData parameter, because here only engineering data is stored
                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_DTMDATA) == true)
                {
                    deviceObject.DeviceParameterSet.RemoveParameter(FdtConstants.PARAM_ID_DTMDATA);
                }

                if (bNeedToSave) Save();
            }
            catch
            {
                // Failures, including a null device object, are logged and not passed on.
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorSavingDtmData);
            }
        }

        public void SaveEngineeringData(string dtmID, byte[] engineeringData)
        {
            // We can also have a situaton where a record exists for a device that doesn't exist in a project anymore
            // In this case don't save data, because it currently crashes (due to a problem in ELREVIA)
            if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
            {
                return;
            }

            // Unchanged data skips the edit-mode checkout and the save.
            if (FdtHelper.ArrayEquals(LoadEngineeringData(dtmID), engineeringData) == true)
            {
                return;
            }

            var bNeedToSave = true;
            var deviceObject = GetDeviceObject(true, out bNeedToSave);
            Debug.Assert(deviceObject != null);

            if (engineeringData != null)
            {
                if (deviceObject != null && deviceObject.MetaObject != null) // can be null when referenced dtm is missing in related project
                {
                    // The parent DTM GUID and project ID are carried over from the
                    // DTMObjectProperty; without it they stay Guid.Empty and an empty string.
                    Guid commDtmGuid = Guid.Empty;
                    string stProjectID = string.Empty;
                    DTMObjectProperty property = deviceObject.MetaObject.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY) as DTMObjectProperty;
                    if (property != null)
                    {
                        commDtmGuid = property.ParentDtmGuid;
                        stProjectID = property.ProjectID;
                    }
                    deviceObject.MetaObject.AddProperty(CreateObjectProperty(dtmID, engineeringData, deviceObject.Attributes["dtmProgID"], commDtmGuid, stProjectID));
                }
            }
            else if (deviceObject != null && deviceObject.MetaObject != null)
            {
                // Null engineering data removes the property rather than storing an empty one.
                deviceObject.MetaObject.RemoveProperty(ObjectPropertyTypeGuid);
            }

            if (bNeedToSave) Save();
        }

        #region IDBRecord Members
        public DBRecordEvents Events
        {
            get
            {
                return _dbRecordEvents;
            }
        }

        public bool IsLocked
        {
            get
            {
                // Locked means this record currently holds the object in edit mode, not that Lock
                // was called.
                if (_metaObject == null)
                    return false;

                return _metaObject.IsToModify;
            }
        }

        public bool Lock(UserInformation userInformation, out UserInformation lockedByUser)
        {
            // Lock always succeeds; the user is kept only to be reported with data-changed events.
            this._userInformation = userInformation;
            lockedByUser = null;  //not used
            return true;
        }

        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            _dbRecordEvents.OnDataChanged(this, _userInformation, changedData, changeInfo);
        }

        public void Unlock()
        {
            // Pending edits are written before the user is cleared.
            Save();
            _userInformation = null;
        }
        #endregion

        private void Save()
        {
            // Only an object checked out for modification is written back. The cache is cleared
            // either way, so the next access fetches the object again.
            if (_metaObject != null && _metaObject.IsToModify == true) 
            {
                //must do not trigger events here, too, because this is maybe and internal save operation of the ELREVIA
                APEnvironment.ObjectMgr.SetObject(_metaObject, true, this);
            }
            _metaObject = null;
        }

        //takes a resource (device object) for a project and provides a reference to this resource
        //resources can be a opened in the device editor (and other views)
        private IDeviceObject GetDeviceObject(bool bToModify, out bool bNeedToSave)
        {
            // Read access reuses any cached meta object, even one in edit mode; edit access reuses
            // it only when it is already in edit mode.
            IMetaObject tmpMetaObject = null;
            bNeedToSave = true;

            if (bToModify)
            {
                //If the meta object is already in edit mode return the meta object related to the record
                if ((_metaObject != null) && (_metaObject.IsToModify == true))
                {
                    tmpMetaObject = _metaObject;
                }
                else
                {
                    //else try to get the metaobject in edit mode
                    try
                    {
                        bool bFound = false;
                        IConnectorEditorFrame connectorEditorFrame = null;
                        // check if there exists an editor (for the connector)
                        foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
                        {
                            if (editor.ObjectGuid == _objectGuid)
                            {
                                // in command run mode, the editors can be opened, but are in this case not of this type
                                connectorEditorFrame = editor as IConnectorEditorFrame;
                                if (connectorEditorFrame != null)
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                        }

                        // no endpoint editor should be opened, because otherwise the code exploded
                        if (bFound == false)
                        {
                            // set object to open
                            _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                            tmpMetaObject = _metaObject;
                        }
                        // if an editor associated with the connector is opened, get the already created device object (because a new one created would crash the code)
                        else
                        {
                            // Using the editor's device object leaves _metaObject unchanged, and
                            // the caller then does not save.
                            bNeedToSave = false;
                            return connectorEditorFrame.GetAssociatedDeviceObject(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        //if it is not possible to go into edit mode
                        //return a empty meta object
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), ex.Message);
                        tmpMetaObject = null;
                    }
                }
            }
            else //no modifications are required, read only
            {
                // Exceptions from GetObjectToRead are not caught here and reach the caller.
                if (_metaObject != null)
                {
                    tmpMetaObject = _metaObject;
                }
                else
                {
                    //set object to Read
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
                    tmpMetaObject = _metaObject;
                }
            }

            //if everything works OK take the device object
            if (tmpMetaObject != null)
            {
                // This is null when the object is not a device object or edit mode could not be
                // entered.
                return tmpMetaObject.Object as IDeviceObject;
            }

            //return an empty device object
            return null;
        }
    }
}
