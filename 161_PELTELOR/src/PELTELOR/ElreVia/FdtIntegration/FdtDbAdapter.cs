/*
 * Adapts the FDT container's backward-compatibility record interfaces to the project's object
 * store. A ProjectRecord is built for one project handle and one top-level device object, and its
 * constructor fills a DTM table and a topology table. It fills them from the keys of that object's
 * ProjectTopologyProperty, or, when that property is missing, by scanning device objects against
 * the auxiliary file entries. Project attributes and engineering data live on the top-level device
 * object. Writes fetch a modifiable meta object into a cache, and Save commits it and clears the
 * cache. The topology records keep node engineering data either in auxiliary file entries or in
 * the ProjectTopologyProperty dictionary, and reading an entry through ProjectTopologyRecord
 * copies it into that dictionary.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.IO;
    using PELTELOR.ElreVia.Core.Navigation;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.UserManagement;
    using PELTELOR.ElreVia.DeviceObject;
    using Fdt.Datatypes;
    using OEMFDTContainer.Runtime;
    using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;

    /// <summary>
    /// Project-level record. It holds the tables built at construction and a cached meta object,
    /// which the load, save and delete methods share until Save clears it.
    /// </summary>
    internal class ProjectRecord : OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IProjectRecord, OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDBRecord, IDisposable
    {
        /// <summary>
        /// Filled by GetDeviceObject. IsLocked reads whether it is modifiable, and Save writes it
        /// back when it is and then always resets it to null.
        /// </summary>
        private PELTELOR.ElreVia.Core.Objects.IMetaObject _metaObject;
        /// <summary>
        /// Each record owns its own event object, and TriggerDataChangedEvent raises events through
        /// it.
        /// </summary>
        private OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.DBRecordEvents _dbRecordEvents = new OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.DBRecordEvents();
        /// <summary>
        /// Every read and write of project data goes to this object through GetDeviceObject.
        /// </summary>
        private System.Guid _topLevelObjectGuid;
        private DTMTable _dtmTable;
        private string _stProjectId;
        private string _stProjectName;
        private TopologyTable _topologyTable;
        /// <summary>
        /// Set by Lock and cleared by Unlock. It is passed as the user in data-changed events.
        /// </summary>
        private OEMFDTContainer.Runtime.UserInformation _userInformation;
        /// <summary>
        /// Set by the constructor, but the load, save and delete methods replace it with
        /// FdtHelper.GetFdtProjectHandle() before fetching objects, so later lookups use that
        /// handle.
        /// </summary>
        private int _nProjectHandle;

        internal ProjectRecord(string stProjectName, string stProjectId, int nProjectHandle, System.Guid topLevelObjectGuid)
        {
            this._stProjectName = stProjectName;
            this._stProjectId = stProjectId;
            this._nProjectHandle = nProjectHandle;
            this._topLevelObjectGuid = topLevelObjectGuid;
            this._dtmTable = new DTMTable(nProjectHandle);
            this._topologyTable = new TopologyTable(nProjectHandle);
            // When the top-level object has a ProjectTopologyProperty, its keys feed both tables.
            // Otherwise the else branch rebuilds them from device objects and auxiliary file
            // entries.
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, topLevelObjectGuid);
            ProjectTopologyProperty property = metaObjectStub.GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY) as ProjectTopologyProperty;
            if (property != null)
            {
                // A property without a dictionary is removed, and both tables stay empty.
                if (property.ProjectTopologyDictionary == null)
                {
                    FdtHelper.RemoveProjectTopologyProperty(topLevelObjectGuid, nProjectHandle);
                }
                else
                {
                    // Keys have the form projectId.objectGuid.nodeId, the same form
                    // ProjectTopologyRecord.SaveEngineeringData writes.
                    foreach (string key in property.ProjectTopologyDictionary.Keys)
                    {
                        // The first key whose leading segment is not this project's id removes the
                        // whole property and ends the scan. Entries already added to the tables
                        // stay.
                        if (key.Substring(0, key.IndexOf(".")) != stProjectId)
                        {
                            FdtHelper.RemoveProjectTopologyProperty(topLevelObjectGuid, nProjectHandle);
                            break;
                        }
                        try
                        {
                            // For the key "P1.G7.N3", startIndex is 3 and lastPartIndex is 6, so
                            // stId is "N3" and middleId is Substring(3, 2), which is "G7".
                            int startIndex = key.IndexOf(".") + 1;
                            int lastPartIndex = key.LastIndexOf(".") + 1;
                            string stId = key.Substring(key.LastIndexOf(".") + 1);
                            string middleId = key.Substring(startIndex, (lastPartIndex - startIndex) - 1);
                            // A node id equal to the middle segment goes only into the topology
                            // table. Any other node id is also added to the DTM table.
                            if (stId != middleId)
                            {
                                this._dtmTable.Add(stId);
                            }
                            this._topologyTable.Add(stId);
                        }
                        catch (Exception exception)
                        {
                            Debug.WriteLine(exception.Message);
                        }
                    }
                }
            }
            else
            {
                // Entry names are read once and then compared against each device object in turn.
                System.Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                string[] auxiliaryFileEntries = APEnvironment.ObjectMgr.GetAuxiliaryFileEntries(nProjectHandle);
                foreach (System.Guid objectGuid in allObjects)
                {
                    PELTELOR.ElreVia.Core.Objects.IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    // Null stubs and objects that are not devices are skipped.
                    if ((objectStub != null) && typeof(IDeviceObject).IsAssignableFrom(objectStub.ObjectType))
                    {
                        string topologyEntryName = string.Empty;
                        DTMObjectProperty dtmProperty = objectStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY) as DTMObjectProperty;
                        // A device without a DTMObjectProperty under this top-level object is
                        // named by its own object guid. A device whose property has this top-level
                        // guid as its project id is named by its DTM id and is also added to the
                        // DTM table.
                        if ((dtmProperty == null) && (FdtHelper.GetTopLevelDeviceObjectGuid(nProjectHandle, objectGuid) == topLevelObjectGuid))
                        {
                            topologyEntryName = FdtConstants.IDSTR_TOPOLOGYRECORD + topLevelObjectGuid.ToString() + "." + objectGuid.ToString();
                        }
                        else if ((dtmProperty != null) && (dtmProperty.ProjectID == topLevelObjectGuid.ToString()))
                        {
                            try
                            {
                                this._dtmTable.Add(dtmProperty.DtmID);
                                topologyEntryName = FdtConstants.IDSTR_TOPOLOGYRECORD + topLevelObjectGuid.ToString() + "." + dtmProperty.DtmID;
                            }
                            catch
                            {
                            }
                        }
                        foreach (string auxiliaryFileEntry in auxiliaryFileEntries)
                        {
                            // A match means this node's topology is held as an auxiliary file
                            // entry named IDSTR_TOPOLOGYRECORD + top-level guid + "." + id.
                            if (auxiliaryFileEntry.Equals(topologyEntryName))
                            {
                                // The flag is cleared before the warning is shown, so later
                                // matches skip the warning unless something sets the flag again.
                                if (FdtHelper.WarnUserOfIncompatibleTopology)
                                {
                                    FdtHelper.WarnUserOfIncompatibleTopology = false;
                                    string message = string.Format(Strings.WarningUpgradingTopologyFormat, APEnvironment.ProfileName);
                                    APEnvironment.MessageService.Warning(message, "WarningUpgradingTopologyFormat", new object[0]);
                                }
                                // The text after the last dot is the object guid or the DTM id,
                                // and it becomes the topology table key.
                                this._topologyTable.Add(auxiliaryFileEntry.Substring(auxiliaryFileEntry.LastIndexOf(".") + 1));
                            }
                        }
                    }
                }
            }
        }

        public OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDTMTable DTMTable
        {
            get
            {
                return this._dtmTable;
            }
        }

        public OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.DBRecordEvents Events
        {
            get
            {
                return this._dbRecordEvents;
            }
        }

        /// <summary>
        /// True only while a modifiable meta object is cached, which is between
        /// GetDeviceObject(true) and the next Save. Lock does not change it.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return ((this._metaObject != null) && this._metaObject.IsToModify);
            }
        }

        public string ProjectID
        {
            get
            {
                return this._stProjectId;
            }
        }

        public string ProjectName
        {
            get
            {
                return this._stProjectName;
            }
        }

        public OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.ITopologyTable TopologyTable
        {
            get
            {
                return this._topologyTable;
            }
        }

        /// <summary>
        /// Removes the attributes parameter and the project data property from the top-level device
        /// object; projectID is not used. Nothing is committed here: the modifiable object stays
        /// cached until Save runs from Unlock or a later save call.
        /// </summary>
        public void DeleteProjectRecord(string projectID)
        {
            this._nProjectHandle = FdtHelper.GetFdtProjectHandle();
            try
            {
                IDeviceObject deviceObject = this.GetDeviceObject(true);
                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTATTRIBUTES))
                {
                    deviceObject.DeviceParameterSet.RemoveParameter(FdtConstants.PARAM_ID_PROJECTATTRIBUTES);
                }
                PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = deviceObject.MetaObject;
                if (metaObject.GetProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY) != null)
                {
                    metaObject.RemoveProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY);
                }
            }
            catch
            {
                FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, this.ToString(), Strings.ErrorDeletingFdtProjectData);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns the top-level object as an IDeviceObject, reusing the cache when it fits. A
        /// write request reuses a cached modifiable object, otherwise fetches one and caches it,
        /// and gets null if the fetch throws. A read request reuses any cached object, even a
        /// modifiable one, and fetches a read-only one only when nothing is cached; that fetch is
        /// not guarded. The result is null when the object is not a device.
        /// </summary>
        private IDeviceObject GetDeviceObject(bool bToModify)
        {
            PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = null;
            if (bToModify)
            {
                if ((this._metaObject != null) && this._metaObject.IsToModify)
                {
                    metaObject = this._metaObject;
                }
                else
                {
                    try
                    {
                        // A cached read-only object is replaced here, so a later Save sees the
                        // modifiable one.
                        this._metaObject = APEnvironment.ObjectMgr.GetObjectToModify(this._nProjectHandle, this._topLevelObjectGuid);
                        metaObject = this._metaObject;
                    }
                    catch
                    {
                        metaObject = null;
                    }
                }
            }
            else if (this._metaObject != null)
            {
                metaObject = this._metaObject;
            }
            else
            {
                this._metaObject = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectHandle, this._topLevelObjectGuid);
                metaObject = this._metaObject;
            }
            if (metaObject == null)
            {
                return null;
            }
            return (metaObject.Object as IDeviceObject);
        }

        /// <summary>
        /// Returns the attributes text from its parameter. The result is null when the parameter is
        /// missing or anything throws; projectID is unused.
        /// </summary>
        public string LoadCustomAttributes(string projectID)
        {
            this._nProjectHandle = FdtHelper.GetFdtProjectHandle();
            try
            {
                IDeviceObject deviceObject = this.GetDeviceObject(false);
                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTATTRIBUTES))
                {
                    return ((IParameter) deviceObject.DeviceParameterSet.GetParameter(FdtConstants.PARAM_ID_PROJECTATTRIBUTES)).Value;
                }
            }
            catch
            {
                FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, this.ToString(), Strings.ErrorLoadingFdtProjectData);
            }
            return null;
        }

        /// <summary>
        /// The base64 parameter is read first and the DTMProjectDataProperty second. Because
        /// SaveEngineeringData adds the property and removes the parameter, reads after a save come
        /// from the property.
        /// </summary>
        public byte[] LoadEngineeringData(string projectID)
        {
            this._nProjectHandle = FdtHelper.GetFdtProjectHandle();
            try
            {
                IDeviceObject deviceObject = this.GetDeviceObject(false);
                if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTENGINEERINGDATA))
                {
                    // Malformed base64 makes FromBase64String throw, and the catch turns that into
                    // a logged null.
                    return Convert.FromBase64String(((IParameter) deviceObject.DeviceParameterSet.GetParameter(FdtConstants.PARAM_ID_PROJECTENGINEERINGDATA)).Value);
                }
                PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject = deviceObject.MetaObject;
                DTMProjectDataProperty property = metaObject.GetProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY) as DTMProjectDataProperty;
                if (property != null)
                {
                    return property.ProjectData;
                }
            }
            catch
            {
                FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, this.ToString(), Strings.ErrorLoadingFdtProjectData);
            }
            return null;
        }

        /// <summary>
        /// Always grants the lock and reports no other holder. It only remembers the user for
        /// TriggerDataChangedEvent and fetches nothing, so IsLocked is unaffected.
        /// </summary>
        public bool Lock(OEMFDTContainer.Runtime.UserInformation userInformation, out OEMFDTContainer.Runtime.UserInformation lockedByUser)
        {
            this._userInformation = userInformation;
            lockedByUser = null;
            return true;
        }

        /// <summary>
        /// Commits the cached object only when it is modifiable, passing an open editor for the
        /// same object if one exists. The cache is cleared in every case, so the next access
        /// fetches the object again.
        /// </summary>
        private void Save()
        {
            if ((this._metaObject != null) && this._metaObject.IsToModify)
            {
                PELTELOR.ElreVia.Core.Objects.IEditor editor = null;
                // The first editor whose ObjectGuid matches is used. When none matches, null is
                // passed.
                foreach (PELTELOR.ElreVia.Core.Objects.IEditor openEditor in APEnvironment.Engine.EditorManager.GetEditors())
                {
                    if (openEditor.ObjectGuid == this._metaObject.ObjectGuid)
                    {
                        editor = openEditor;
                        break;
                    }
                }
                APEnvironment.ObjectMgr.SetObject(this._metaObject, true, editor);
            }
            this._metaObject = null;
        }

        /// <summary>
        /// Writes only when the new text differs from what LoadCustomAttributes returns, so null
        /// text with no parameter stored changes nothing. A null or empty value removes the
        /// parameter; any other value creates the parameter if needed and sets it. Save runs inside
        /// the try, so a throw before it leaves the modifiable object cached.
        /// </summary>
        public void SaveCustomAttributes(string projectID, string xmlCustomAttributes)
        {
            if (this.LoadCustomAttributes(projectID) != xmlCustomAttributes)
            {
                try
                {
                    IDeviceObject deviceObject = this.GetDeviceObject(true);
                    if (!string.IsNullOrEmpty(xmlCustomAttributes))
                    {
                        if (!deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTATTRIBUTES))
                        {
                            // The parameter is added as a read-write string. The cast to
                            // IParameter5 is used only to switch download off; if the cast yields
                            // null, the parameter is still set below.
                            IParameter5 parameter = deviceObject.DeviceParameterSet.AddParameter(FdtConstants.PARAM_ID_PROJECTATTRIBUTES, FdtConstants.PARAM_NAME_PROJECTATTRIBUTES, AccessRight.ReadWrite, AccessRight.None, ChannelType.None, "std:STRING") as IParameter5;
                            if (parameter != null)
                            {
                                parameter.SetDownload(false);
                            }
                        }
                        ((IParameter) deviceObject.DeviceParameterSet.GetParameter(FdtConstants.PARAM_ID_PROJECTATTRIBUTES)).Value = xmlCustomAttributes;
                    }
                    else
                    {
                        deviceObject.DeviceParameterSet.RemoveParameter(FdtConstants.PARAM_ID_PROJECTATTRIBUTES);
                    }
                    this.Save();
                }
                catch
                {
                    FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, this.ToString(), Strings.ErrorSavingFdtProjectData);
                }
            }
        }

        /// <summary>
        /// Skips the write only when the device, its meta object and the project data property all
        /// exist and LoadEngineeringData returns equal bytes. Otherwise it fetches the object for
        /// modification and adds a new property when the data is not null. It then removes any
        /// base64 parameter copy and saves. With null data no property is added, but the parameter
        /// is still removed.
        /// </summary>
        public void SaveEngineeringData(string projectID, byte[] projectData)
        {
            this._nProjectHandle = FdtHelper.GetFdtProjectHandle();
            // This read may cache a read-only object. GetDeviceObject(true) below then replaces it
            // with a modifiable one.
            IDeviceObject deviceObject = this.GetDeviceObject(false);
            // For example, stored bytes {1,2}, new bytes {1,2} and the property present mean
            // nothing is written. If only the parameter copy exists, the missing property forces
            // the write, and the data moves into the property.
            if (((deviceObject == null) || (deviceObject.MetaObject == null)) || ((deviceObject.MetaObject.GetProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY) == null) || !FdtHelper.ArrayEquals(this.LoadEngineeringData(projectID), projectData)))
            {
                try
                {
                    deviceObject = this.GetDeviceObject(true);
                    if (((projectData != null) && (deviceObject != null)) && (deviceObject.MetaObject != null))
                    {
                        DTMProjectDataProperty property = new DTMProjectDataProperty(projectData);
                        if (property != null)
                        {
                            deviceObject.MetaObject.AddProperty(property);
                        }
                    }
                    // After this removal the property is the only stored copy; otherwise
                    // LoadEngineeringData would keep returning the parameter first.
                    if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTENGINEERINGDATA))
                    {
                        deviceObject.DeviceParameterSet.RemoveParameter(FdtConstants.PARAM_ID_PROJECTENGINEERINGDATA);
                    }
                    this.Save();
                }
                catch
                {
                    FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, this.ToString(), Strings.ErrorSavingFdtProjectData);
                }
            }
        }

        /// <summary>
        /// The sender is this record and the user is the one remembered by Lock, which is null
        /// before Lock or after Unlock.
        /// </summary>
        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            this._dbRecordEvents.OnDataChanged(this, this._userInformation, changedData, changeInfo);
        }

        /// <summary>
        /// Commits pending changes, such as those from DeleteProjectRecord, through Save before
        /// forgetting the user.
        /// </summary>
        public void Unlock()
        {
            this.Save();
            this._userInformation = null;
        }
    }

    /// <summary>
    /// Tells AbstractTable to build DTMRecord instances and to key them by their DTMID.
    /// </summary>
    internal class DTMTable : AbstractTable<OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDTMRecord>, OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDTMTable
    {
        internal DTMTable(int nProjectHandle) : base(nProjectHandle)
        {
        }

        protected override OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDTMRecord CreateT(string id, int nProjectHandle, System.Guid objectGuid)
        {
            return new DTMRecord(id, nProjectHandle, objectGuid);
        }

        protected override string GetId(OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDTMRecord obj)
        {
            return obj.DTMID;
        }

        /// <summary>
        /// Removes the DTM whose id matches, through the base table.
        /// </summary>
        public void RemoveDTM(string dtmID)
        {
            base.Remove(dtmID);
        }
    }

    /// <summary>
    /// The records this table creates are ProjectTopologyRecord instances keyed by NodeID.
    /// AuxiliaryTopologyRecord is not created here.
    /// </summary>
    internal class TopologyTable : AbstractTable<OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.ITopologyRecord>, OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.ITopologyTable
    {
        internal TopologyTable(int nProjectHandle) : base(nProjectHandle)
        {
        }

        protected override OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.ITopologyRecord CreateT(string id, int nProjectHandle, System.Guid objectGuid)
        {
            return new ProjectTopologyRecord(id, nProjectHandle, objectGuid);
        }

        protected override string GetId(OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.ITopologyRecord obj)
        {
            return obj.NodeID;
        }
    }

    /// <summary>
    /// Specializes AbstractRecord for one DTM. Its object property type is DTMObjectProperty, and
    /// the overrides give the parameter ids and names for its attributes, data and engineering
    /// data.
    /// </summary>
    internal class DTMRecord : AbstractRecord, OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDTMRecord, OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDBRecord
    {
        internal DTMRecord(string stDtmId, int nProjectHandle, System.Guid objectGuid) : base(stDtmId, nProjectHandle, objectGuid)
        {
        }

        protected override System.Guid ObjectPropertyTypeGuid
        {
            get
            {
                return FdtConstants.GUID_DTMOBJECTPROPERTY;
            }
        }

        /// <summary>
        /// Passes every argument unchanged into a new DTMObjectProperty.
        /// </summary>
        protected override PELTELOR.ElreVia.Core.Objects.IObjectProperty CreateObjectProperty(string stID, byte[] engineeringData, string stProgID, System.Guid commDtmGuid, string stProjectID)
        {
            return new DTMObjectProperty(stID, engineeringData, stProgID, commDtmGuid, stProjectID);
        }

        protected override long CustomAttributesId
        {
            get
            {
                return FdtConstants.PARAM_ID_DTMATTRIBUTES;
            }
        }

        protected override string CustomAttributesString
        {
            get
            {
                return FdtConstants.PARAM_NAME_DTMATTRIBUTES;
            }
        }

        protected override long DTMDataId
        {
            get
            {
                return FdtConstants.PARAM_ID_DTMDATA;
            }
        }

        protected override string DTMDataString
        {
            get
            {
                return FdtConstants.PARAM_NAME_DTMDATA;
            }
        }

        protected override long EngineeringDataId
        {
            get
            {
                return FdtConstants.PARAM_ID_DTMENGINEERINGDATA;
            }
        }

        protected override string EngineeringDataString
        {
            get
            {
                return FdtConstants.PARAM_NAME_DTMENGINEERINGDATA;
            }
        }
    }

    /// <summary>
    /// Topology record whose engineering data lives in an auxiliary file entry named
    /// IDSTR_TOPOLOGYRECORD + projectId + "." + nodeId. Custom attributes throw
    /// NotImplementedException. Lock always succeeds and only sets a flag and remembers the user.
    /// </summary>
    internal class AuxiliaryTopologyRecord : OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.ITopologyRecord, OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDBRecord
    {
        private bool _bIsLocked;
        private OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.DBRecordEvents _dbRecordEvents = new OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.DBRecordEvents();
        private int _nProjectHandle;
        private System.Guid _objectGuid;
        private string _stId;
        private OEMFDTContainer.Runtime.UserInformation _userInformation;

        internal AuxiliaryTopologyRecord(string stId, int nProjectHandle, System.Guid objectGuid)
        {
            this._stId = string.Empty;
            this._stId = stId;
            this._nProjectHandle = nProjectHandle;
            this._objectGuid = objectGuid;
        }

        public string LoadCustomAttributes(string nodeID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes the project id from the record's object and builds the entry name from it. It
        /// copies the matching entry into an array, or returns null when no entry matches or any
        /// step throws.
        /// </summary>
        public byte[] LoadEngineeringData(string nodeID)
        {
            this._nProjectHandle = FdtHelper.GetFdtProjectHandle();
            string[] auxiliaryFileEntries = APEnvironment.ObjectMgr.GetAuxiliaryFileEntries(this._nProjectHandle);
            try
            {
                string projectIDFromMetaObject = FdtHelper.GetProjectIDFromMetaObject(this._nProjectHandle, this._objectGuid, false);
                string entryName = FdtConstants.IDSTR_TOPOLOGYRECORD + projectIDFromMetaObject + "." + nodeID;
                // Scans the entry names one by one; only the first exact match is read.
                foreach (string entry in auxiliaryFileEntries)
                {
                    if (entry.Equals(entryName))
                    {
                        MemoryStream stream = new MemoryStream();
                        stream.Position = 0L;
                        APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(this._nProjectHandle, entryName, stream);
                        // ToArray returns all bytes written into the stream, whatever its position
                        // is afterwards.
                        return stream.ToArray();
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        public void SaveCustomAttributes(string nodeID, string xmlCustomAttributes)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes the project id from the frame project found by DTM id, or else by comm DTM id,
        /// while LoadEngineeringData takes it from the meta object, so a round trip needs both ids
        /// to agree. An existing entry with equal bytes returns early. A differing entry is first
        /// put with a null stream and then rewritten. Every failure is swallowed, including a
        /// missing frame project.
        /// </summary>
        public void SaveEngineeringData(string nodeID, byte[] engineeringData)
        {
            this._nProjectHandle = FdtHelper.GetFdtProjectHandle();
            string[] auxiliaryFileEntries = APEnvironment.ObjectMgr.GetAuxiliaryFileEntries(this._nProjectHandle);
            try
            {
                OEMFDTContainer.Runtime.IFrameProject frameProjectByDtmID = FdtHelper.GetFrameProject(nodeID);
                if (frameProjectByDtmID == null)
                {
                    frameProjectByDtmID = FdtHelper.GetFrameProjectByCommDtmID(nodeID);
                }
                string projectID = frameProjectByDtmID.ProjectID;
                string entryName = FdtConstants.IDSTR_TOPOLOGYRECORD + projectID + "." + nodeID;
                foreach (string entry in auxiliaryFileEntries)
                {
                    if (entry.Equals(entryName))
                    {
                        if (FdtHelper.ArrayEquals(this.LoadEngineeringData(nodeID), engineeringData))
                        {
                            return;
                        }
                        APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(this._nProjectHandle, entryName, null);
                    }
                }
                // The stream wraps the caller's array as read-only. A null array makes the
                // constructor throw, and the catch swallows it.
                MemoryStream stream = new MemoryStream(engineeringData, false);
                APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(this._nProjectHandle, entryName, stream);
            }
            catch
            {
            }
        }

        public OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.DBRecordEvents Events
        {
            get
            {
                return this._dbRecordEvents;
            }
        }

        public bool IsLocked
        {
            get
            {
                return this._bIsLocked;
            }
        }

        public string NodeID
        {
            get
            {
                return this._stId;
            }
        }

        /// <summary>
        /// Always succeeds. It sets the flag that IsLocked reads and remembers the user for
        /// data-changed events.
        /// </summary>
        public bool Lock(OEMFDTContainer.Runtime.UserInformation userInformation, out OEMFDTContainer.Runtime.UserInformation lockedByUser)
        {
            this._bIsLocked = true;
            lockedByUser = null;
            this._userInformation = userInformation;
            return true;
        }

        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            this._dbRecordEvents.OnDataChanged(this, this._userInformation, changedData, changeInfo);
        }

        /// <summary>
        /// Clears only the flag. The remembered user stays for later events.
        /// </summary>
        public void Unlock()
        {
            this._bIsLocked = false;
        }
    }

    /// <summary>
    /// Topology record that keeps engineering data in the ProjectTopologyProperty of the project's
    /// top-level object, under the key projectId.objectGuid.nodeId. Reading a node also copies any
    /// auxiliary file entry for it into that property, and removes the entry once the saved copy
    /// matches.
    /// </summary>
    internal class ProjectTopologyRecord : OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.ITopologyRecord, OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDBRecord
    {
        private bool _bIsLocked;
        private OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.DBRecordEvents _dbRecordEvents = new OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.DBRecordEvents();
        private int _nProjectHandle;
        private System.Guid _objectGuid;
        private string _stId;
        private OEMFDTContainer.Runtime.UserInformation _userInformation;

        internal ProjectTopologyRecord(string stId, int nProjectHandle, System.Guid objectGuid)
        {
            this._stId = string.Empty;
            this._stId = stId;
            this._nProjectHandle = nProjectHandle;
            this._objectGuid = objectGuid;
        }

        /// <summary>
        /// Always returns an empty string, so no custom attributes are reported for topology nodes.
        /// </summary>
        public string LoadCustomAttributes(string nodeID)
        {
            return string.Empty;
        }

        /// <summary>
        /// Reads in two stages. First, when an auxiliary entry exists, its bytes are read, saved
        /// into the property, and returned after the entry is removed if the saved copy matches.
        /// Without an entry, or when the first stage throws, the value is looked up in the
        /// property's dictionary instead.
        /// </summary>
        public byte[] LoadEngineeringData(string nodeID)
        {
            byte[] buffer = null;
            this._nProjectHandle = FdtHelper.GetFdtProjectHandle();
            try
            {
                string projectIDFromMetaObject = FdtHelper.GetProjectIDFromMetaObject(this._nProjectHandle, this._objectGuid, false);
                string entryName = FdtConstants.IDSTR_TOPOLOGYRECORD + projectIDFromMetaObject + "." + nodeID;
                if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(this._nProjectHandle, entryName))
                {
                    MemoryStream stream = new MemoryStream();
                    stream.Position = 0L;
                    APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(this._nProjectHandle, entryName, stream);
                    buffer = stream.ToArray();
                    this.SaveEngineeringData(nodeID, buffer, projectIDFromMetaObject);
                    // new Guid needs the project id to be a guid string, namely the top-level
                    // object's guid. Otherwise it throws and control falls to the dictionary
                    // lookup.
                    IMetaObjectStub savedStub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._nProjectHandle, new System.Guid(projectIDFromMetaObject));
                    ProjectTopologyProperty savedProperty = (savedStub != null) ? (savedStub.GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY) as ProjectTopologyProperty) : null;
                    byte[] savedData;
                    // The key is built exactly as SaveEngineeringData builds it; project "P",
                    // object guid "G" and node "N" give "P.G.N". The entry is removed only after
                    // the saved dictionary value is confirmed equal, so a failed save keeps the
                    // entry for the next read.
                    if ((savedProperty != null) && savedProperty.ProjectTopologyDictionary.TryGetValue(projectIDFromMetaObject + "." + this._objectGuid.ToString() + "." + nodeID, out savedData) && FdtHelper.ArrayEquals(savedData, buffer))
                    {
                        FdtHelper.RemoveAuxiliaryTopologyRecord(nodeID, this._nProjectHandle, projectIDFromMetaObject);
                    }
                    return buffer;
                }
            }
            catch
            {
            }
            try
            {
                string projectId = FdtHelper.GetProjectIDFromMetaObject(this._nProjectHandle, this._objectGuid, false);
                string dictionaryKey = projectId + "." + this._objectGuid.ToString() + "." + nodeID;
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(this._nProjectHandle, new System.Guid(projectId));
                if (metaObjectStub != null)
                {
                    ProjectTopologyProperty property = metaObjectStub.GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY) as ProjectTopologyProperty;
                    if (property != null)
                    {
                        // TryGetValue sets buffer to null when the key is missing, even if the
                        // first stage had read bytes before throwing.
                        property.ProjectTopologyDictionary.TryGetValue(dictionaryKey, out buffer);
                    }
                }
            }
            catch
            {
            }
            return buffer;
        }

        public void SaveCustomAttributes(string nodeID, string xmlCustomAttributes)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// With no frame project id given, the overload below resolves it from the node id.
        /// </summary>
        public void SaveEngineeringData(string nodeID, byte[] engineeringData)
        {
            this.SaveEngineeringData(nodeID, engineeringData, null);
        }

        /// <summary>
        /// Without an id, looks up the frame project by DTM id, then by comm DTM id, and returns
        /// silently if neither is found. It then fetches the top-level object for modification,
        /// creates the property or overwrites this node's entry, adds the property and commits with
        /// any open editor. Failures are logged, not thrown.
        /// </summary>
        public void SaveEngineeringData(string nodeID, byte[] engineeringData, string stFrameProjectID)
        {
            try
            {
                this._nProjectHandle = FdtHelper.GetFdtProjectHandle();
                if (stFrameProjectID == null)
                {
                    OEMFDTContainer.Runtime.IFrameProject frameProjectByDtmID = FdtHelper.GetFrameProject(nodeID);
                    if (frameProjectByDtmID == null)
                    {
                        frameProjectByDtmID = FdtHelper.GetFrameProjectByCommDtmID(nodeID);
                        if (frameProjectByDtmID == null)
                        {
                            return;
                        }
                    }
                    stFrameProjectID = frameProjectByDtmID.ProjectID;
                }
                if (stFrameProjectID != null)
                {
                    string dictionaryKey = stFrameProjectID + "." + this._objectGuid.ToString() + "." + nodeID;
                    IMetaObject metaObjectToModify = APEnvironment.ObjectMgr.GetObjectToModify(this._nProjectHandle, new System.Guid(stFrameProjectID));
                    ProjectTopologyProperty property = metaObjectToModify.GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY) as ProjectTopologyProperty;
                    if (property == null)
                    {
                        // A new property is created already holding this one entry.
                        property = new ProjectTopologyProperty(stFrameProjectID, this._objectGuid.ToString(), nodeID, engineeringData);
                    }
                    else
                    {
                        // The old value is removed first because Add rejects a key that already
                        // exists. The net effect is an overwrite.
                        if (property.ProjectTopologyDictionary.ContainsKey(dictionaryKey))
                        {
                            property.ProjectTopologyDictionary.Remove(dictionaryKey);
                        }
                        property.ProjectTopologyDictionary.Add(dictionaryKey, engineeringData);
                        // The existing property is taken off here, so both branches end with a
                        // single AddProperty of the current instance below.
                        metaObjectToModify.RemoveProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY);
                    }
                    metaObjectToModify.AddProperty(property);
                    PELTELOR.ElreVia.Core.Objects.IEditor editor = null;
                    foreach (PELTELOR.ElreVia.Core.Objects.IEditor openEditor in APEnvironment.Engine.EditorManager.GetEditors())
                    {
                        if (openEditor.ObjectGuid == metaObjectToModify.ObjectGuid)
                        {
                            editor = openEditor;
                            break;
                        }
                    }
                    // Commits right away, unlike ProjectRecord, which waits for Save.
                    APEnvironment.ObjectMgr.SetObject(metaObjectToModify, true, editor);
                }
            }
            catch (Exception exception)
            {
                FdtHelper.LogFdtMessage(OEMFDTContainer.Runtime.LogEventTypeEnum.Error, this.ToString(), "Failed to save Project Topology Record: " + exception.Message);
            }
        }

        public OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.DBRecordEvents Events
        {
            get
            {
                return this._dbRecordEvents;
            }
        }

        public bool IsLocked
        {
            get
            {
                return this._bIsLocked;
            }
        }

        public string NodeID
        {
            get
            {
                return this._stId;
            }
        }

        /// <summary>
        /// Always succeeds. It sets the flag that IsLocked reads and remembers the user for
        /// data-changed events.
        /// </summary>
        public bool Lock(OEMFDTContainer.Runtime.UserInformation userInformation, out OEMFDTContainer.Runtime.UserInformation lockedByUser)
        {
            this._bIsLocked = true;
            lockedByUser = null;
            this._userInformation = userInformation;
            return true;
        }

        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            this._dbRecordEvents.OnDataChanged(this, this._userInformation, changedData, changeInfo);
        }

        /// <summary>
        /// Clears only the flag. The remembered user stays for later events.
        /// </summary>
        public void Unlock()
        {
            this._bIsLocked = false;
        }
    }
}
