/*
 * Serves the container's project record. It stores project-wide custom attributes and engineering
 * data on the project's top-level device object and exposes the DTM and topology tables. The
 * constructor rebuilds both tables from the keys of the project topology property. It removes that
 * property instead when the property's dictionary is null or a key belongs to another project ID.
 * Loads and saves go through GetDeviceObject, which caches the meta object in _metaObject; Save
 * writes a modifiable cached object back, together with any editor open on it, and clears the
 * cache.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;

namespace PELTELOR.ElreVia.FdtIntegration
{
    class FdtProjectRecord2 : IProjectRecord2
    {
        /// <summary>
        /// Both tables start empty and are filled only from the topology property found on the
        /// top-level object.
        /// </summary>
        internal FdtProjectRecord2(string stProjectName, string stProjectId, int nProjectHandle, System.Guid topLevelObjectGuid)
        {
            this._stProjectName = stProjectName;
            this._stProjectId = stProjectId;
            this._nProjectHandle = nProjectHandle;
            this._topLevelObjectGuid = topLevelObjectGuid;

            _dtmTable = new FdtTable2(nProjectHandle);
            _topologyTable = new FdtTopologyTable2(nProjectHandle);

            // Prepare DtmTable and TopologyTable for catching Instance Data

            FdtProjectTopologyProperty2 property = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, topLevelObjectGuid).GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY_2) as FdtProjectTopologyProperty2;
            if (property != null)
            {
                if (property.ProjectTopologyDictionary == null)
                {
                    FdtHelper.RemoveProjectTopologyProperty(topLevelObjectGuid, nProjectHandle);
                    return;
                }

                foreach (var key in property.ProjectTopologyDictionary.Keys)
                {
                    // Keys are dot-separated and start with the project ID. The first key with
                    // another prefix removes the whole property and stops the loop, keeping any
                    // records already added.
                    if (key.Substring(0, key.IndexOf(".")) != stProjectId)
                    {
                        FdtHelper.RemoveProjectTopologyProperty(topLevelObjectGuid, nProjectHandle);
                        return;
                    }

                    try
                    {
                        // Example: for key "P.A.X.B", dtm1 is 2 and dtm2 is 6, so thisId is "B"
                        // and parentId is "A.X". For "P.B", dtm1 equals dtm2, so parentId falls
                        // back to thisId.
                        int dtm1 = key.IndexOf(".") + 1;
                        int dtm2 = key.LastIndexOf(".") + 1;
                        string thisId = key.Substring(key.LastIndexOf(".") + 1);
                        string parentId = dtm2 > dtm1 ? key.Substring(dtm1, dtm2 - dtm1 - 1) : thisId;

                        // Only keys with a parent segment add a DTM record, while each key adds a
                        // topology node. Either Add may store nothing when the ID resolves to no
                        // object.
                        if (thisId != parentId)
                            _dtmTable.Add(thisId);

                        _topologyTable.Add(thisId);
                    }
                    catch (System.Exception e)
                    {
                        // A failure for one key goes to debug output, and the loop carries on with
                        // the next key.
                        System.Diagnostics.Debug.WriteLine(e.Message);
                    }
                }
            }
        }

        #region Implementation of IProjectRecord2
        public string BulkDataRootPath
        {
            get
            {
                return FdtHelper.GetBulkDataDirectory();
            }
        }

        public IDTMTable2 DTMTable
        {
            get
            {
                return _dtmTable;
            }
        }

        /// <summary>
        /// Removes the attributes parameter and both project data properties but does not call
        /// Save. The changes stay on the cached modifiable object until Save runs, for example
        /// through Unlock.
        /// </summary>
        public void DeleteProjectRecord(string projectID)
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
            try
            {
                IDeviceObject deviceObject = GetDeviceObject(true);

                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTATTRIBUTES))
                {
                    deviceObject.DeviceParameterSet.RemoveParameter(FdtConstants.PARAM_ID_PROJECTATTRIBUTES);
                }

                if (deviceObject.MetaObject.GetProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY_2) != null)
                {
                    deviceObject.MetaObject.RemoveProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY_2);
                }

                if (deviceObject.MetaObject.GetProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY) != null)
                {
                    deviceObject.MetaObject.RemoveProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY);
                }
            }
            catch
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorDeletingFdtProjectData);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when the parameter is missing or reading fails.
        /// </summary>
        public string LoadCustomAttributes()
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
            try
            {
                IDeviceObject deviceObject = GetDeviceObject(false);

                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTATTRIBUTES))
                {
                    return (deviceObject.DeviceParameterSet.GetParameter(FdtConstants.PARAM_ID_PROJECTATTRIBUTES) as IDataElement).Value;
                }

            }
            catch
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorLoadingFdtProjectData);
            }

            return null;
        }

        /// <summary>
        /// Prefers the Base64 parameter, which SaveEngineeringData removes, and then the
        /// FdtProjectDataProperty2 bytes; otherwise it returns null.
        /// </summary>
        public byte[] LoadEngineeringData()
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
            try
            {
                IDeviceObject deviceObject = GetDeviceObject(false);

                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTENGINEERINGDATA))
                {
                    return System.Convert.FromBase64String((deviceObject.DeviceParameterSet.GetParameter(FdtConstants.PARAM_ID_PROJECTENGINEERINGDATA) as IDataElement).Value);
                }

                else if (deviceObject.MetaObject.GetProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY_2) is FdtProjectDataProperty2 prop)
                {
                    return prop.ProjectData;
                }
            }
            catch
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorLoadingFdtProjectData);
            }

            return null;
        }

        public string ProjectID
        {
            get
            {
                return _stProjectId;
            }
        }

        public string ProjectName
        {
            get
            {
                return _stProjectName;
            }
        }

        public void SaveCustomAttributes(string xmlCustomAttributes)
        {
            // The handle is refreshed inside LoadCustomAttributes. With no parameter stored, that
            // call returns null, so a null input returns here at once.
            if (LoadCustomAttributes() == xmlCustomAttributes)
                return;

            try
            {
                IDeviceObject deviceObject = GetDeviceObject(true);

                // Null is stored as an empty string, so the parameter is kept rather than removed.
                if (xmlCustomAttributes == null)
                {
                    xmlCustomAttributes = string.Empty;
                }

                if (!deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTATTRIBUTES))
                {
                    if (deviceObject.DeviceParameterSet.AddParameter(FdtConstants.PARAM_ID_PROJECTATTRIBUTES, FdtConstants.PARAM_NAME_PROJECTATTRIBUTES, AccessRight.ReadWrite, AccessRight.None, ChannelType.None, "std:STRING") is IParameter5 param)
                        param.SetDownload(false);
                }

                (deviceObject.DeviceParameterSet.GetParameter(FdtConstants.PARAM_ID_PROJECTATTRIBUTES) as IDataElement).Value = xmlCustomAttributes;

                // Saves immediately. Any exception, including one from a null device object, is
                // logged instead.
                Save();
            }
            catch
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorSavingFdtProjectData);
            }
        }

        public void SaveEngineeringData(byte[] projectData)
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();

            try
            {
                IDeviceObject deviceObject = GetDeviceObject(true);

                // A null input leaves any existing data property and only removes the Base64
                // parameter before saving.
                if (projectData != null)
                {
                    FdtProjectDataProperty2 dataProperty = new FdtProjectDataProperty2(projectData);
                    deviceObject.MetaObject.AddProperty(dataProperty);
                    deviceObject.MetaObject.RemoveProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY);
                }

                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTENGINEERINGDATA))
                {
                    deviceObject.DeviceParameterSet.RemoveParameter(FdtConstants.PARAM_ID_PROJECTENGINEERINGDATA);
                }

                Save();
            }
            catch
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorSavingFdtProjectData);
            }
        }

        public ITopologyTable2 TopologyTable
        {
            get
            {
                return _topologyTable;
            }
        }

        public DBRecordEvents2 Events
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
                // True only between a modifying GetDeviceObject call and the next Save.
                return _metaObject != null && (_metaObject.IsToModify);
            }
        }

        /// <summary>
        /// Always grants the lock and only remembers the user for data-changed events.
        /// </summary>
        public bool Lock(UserInformation userInformation, out UserInformation lockedByUser)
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
            // Writes pending changes, including those left by DeleteProjectRecord, before
            // forgetting the user.
            Save();
            _userInformation = null;
        }
        #endregion

        #region Implementation of IDisposable
        public void Dispose()
        {
        }
        #endregion

        void Save()
        {
            if (_metaObject != null && (_metaObject.IsToModify))
            {
                IEditor editor = null;
                // Passes the first open editor on the same object to SetObject, or null when no
                // editor is open.
                foreach (var item in APEnvironment.Engine.EditorManager.GetEditors())
                {
                    if (item.ObjectGuid == _metaObject.ObjectGuid)
                    {
                        editor = item;
                        break;
                    }
                }

                APEnvironment.ObjectMgr.SetObject(_metaObject, true, editor);
            }

            _metaObject = null;
        }

        /// <summary>
        /// Same caching as the device record, but always for the top-level object and without the
        /// editor-frame lookup. A read reuses any cached object, and a failed fetch for
        /// modification yields null.
        /// </summary>
        private IDeviceObject GetDeviceObject(bool bToModify)
        {
            IMetaObject metaObjectBase = null;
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
                        _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _topLevelObjectGuid);
                        metaObjectBase = _metaObject;
                    }
                    catch
                    {
                        metaObjectBase = null;
                    }
                }
            }
            else
            {
                if (_metaObject != null)
                {
                    metaObjectBase = _metaObject;
                }
                else
                {
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _topLevelObjectGuid);
                    metaObjectBase = _metaObject;
                }
            }

            if (metaObjectBase != null)
                return metaObjectBase.Object as IDeviceObject;

            return null;
        }

        #region Fields
        string _stProjectName;
        string _stProjectId;

        int _nProjectHandle;
        System.Guid _topLevelObjectGuid;

        /// <summary>
        /// Filled by the constructor from the topology property; DTM records are added only for
        /// keys with a parent segment.
        /// </summary>
        FdtTable2 _dtmTable;
        FdtTopologyTable2 _topologyTable;

        private readonly DBRecordEvents2 _dbRecordEvents = new DBRecordEvents2();
        UserInformation _userInformation;
        /// <summary>
        /// Cached top-level meta object, either read-only or modifiable, which Save writes back if
        /// modifiable and then clears.
        /// </summary>
        IMetaObject _metaObject;
        #endregion
    }
}
