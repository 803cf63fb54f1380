/*
 * Stores and loads one node's engineering data in a dictionary property on a frame project meta
 * object. Entries use the key "projectId.objectGuid.nodeId". LoadEngineeringData reads the newer
 * FdtProjectTopologyProperty2 first and falls back to the older ProjectTopologyProperty.
 * SaveEngineeringData first works out the frame project ID, then overwrites the entry and writes
 * the object back through the object manager. Lock, Unlock and TriggerDataChangedEvent share the
 * lock flag and the user information; that user information stays null until Lock is called.
 */
using System;
using System.Collections.Generic;
using OEMFDTContainer.Runtime;
using System.Collections;
using OEMFDTContainer.Runtime.Callbacks;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FdtIntegration
{
    # region Project Topology Record
    /// <summary>
    /// Represents the project topology record
    /// </summary>
    internal class FdtProjectTopologyRecord2 : ITopologyRecord2, IDBRecord2
    {
        /// <summary>
        /// Set only by Lock and cleared only by Unlock; nothing here checks it before loading or
        /// saving.
        /// </summary>
        private bool _bIsLocked;
        private string _stId = String.Empty;
        /// <summary>
        /// Replaced by FdtHelper.GetFdtProjectHandle() at the start of every load and save, so the
        /// constructor value lasts only until the first of those calls.
        /// </summary>
        private int _nProjectHandle;
        private Guid _objectGuid;
        private DBRecordEvents2 _dbRecordEvents = new DBRecordEvents2();
        /// <summary>
        /// Captured by Lock and handed to every DataChanged event; it keeps its last value after
        /// Unlock.
        /// </summary>
        private UserInformation _userInformation;

        internal FdtProjectTopologyRecord2(string stId, int nProjectHandle, Guid objectGuid)
        {
            this._stId = stId;
            this._nProjectHandle = nProjectHandle;
            this._objectGuid = objectGuid;
        }

        #region ITopologyRecord Members

        /// <summary>
        /// Loads the custom attributes for this device
        /// </summary>
        public string LoadCustomAttributes()
        {
            // No custom attributes are kept for this record, so every call returns an empty
            // string.
            return String.Empty;
        }

        /// <summary>
        /// Returns the stored engineering data
        /// </summary>
        /// <returns>An array of bytes containing the engineering data</returns>
        public byte[] LoadEngineeringData()
        {
            byte[] byRes = null;
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();
			
            try
            {
                //detect whether the current object lies in a library or not
                string stProjectId = FdtHelper.GetProjectIDFromMetaObject(_nProjectHandle, _objectGuid, true);
                // If neither lookup finds a project ID, new Guid below throws on the null or empty
                // string; the catch then swallows it and the method returns null.
                if (String.IsNullOrEmpty(stProjectId))
                {
                    stProjectId = FdtHelper.GetProjectIDFromMetaObject(_nProjectHandle, _objectGuid, false);
                }

                // With project ID "P", object GUID "G" and node ID "N" the key is "P.G.N". It must
                // match the key built in SaveEngineeringData and by the
                // FdtProjectTopologyProperty2 constructor, or saved data is never found.
                string stKey = stProjectId + "." + _objectGuid.ToString() + "." + _stId;
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, new Guid(stProjectId));
                if (metaObj != null)
                {
                    // The older property type is only read when the newer one is missing, so once
                    // the object holds the newer property, entries in the older one are ignored.
                    FdtProjectTopologyProperty2 projectTopologyProp = metaObj.GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY_2) as FdtProjectTopologyProperty2;
                    if (projectTopologyProp != null)
                    {
                        // TryGetValue leaves byRes null when the key is absent, which the caller
                        // receives as "no data".
                        projectTopologyProp.ProjectTopologyDictionary.TryGetValue(stKey, out byRes);
                    }
                    else
                    {
                        ProjectTopologyProperty projectTopologyPropOld1 = metaObj.GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY) as ProjectTopologyProperty;
                        if (projectTopologyPropOld1 != null)
                        {
                            projectTopologyPropOld1.ProjectTopologyDictionary.TryGetValue(stKey, out byRes);
                        }
                    }
                }
            }
            catch
            {
                //do nothing
            }
            // Null when the object, the property or the key is missing, or when any step threw.
            return byRes;
        }

        /// <summary>
        /// Gets the node id
        /// </summary>
        public string NodeID
        {
            get
            {
                return _stId;
            }
        }

        /// <summary>
        /// Saves the custom attributes for this device
        /// </summary>
        public void SaveCustomAttributes(string xmlCustomAttributes)
        {
            //do nothing here
        }

        /// <summary>
        /// Saves the engineering data for this device
        /// </summary>
        public void SaveEngineeringData(byte[] engineeringData)
        {
            // Passing null makes the overload below resolve the frame project ID itself.
            SaveEngineeringData(engineeringData, null);
        }

        /// <summary>
        /// Saves the engineering data for this device
        /// </summary>
        public void SaveEngineeringData(byte[] engineeringData, string stFrameProjectID)
        {
            try
            {
                IMetaObject metaObject = null;
                _nProjectHandle = FdtHelper.GetFdtProjectHandle();
                // Resolution order: frame project found by node ID, then by communication DTM ID,
                // then the first key of the old property on the pending conversion object.
                if (stFrameProjectID == null)
                {
                    IFrameProject fp = FdtHelper.GetFrameProject(_stId);
                    if (fp == null)
                    {
                        fp = FdtHelper.GetFrameProjectByCommDtmID(_stId);
                        if (fp != null)
                        {
                            stFrameProjectID = fp.ProjectID;
                        }
                        else if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, FdtIntegration.Singleton.PendingFrameProjectConversionGuid))
                        {
                            metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, FdtIntegration.Singleton.PendingFrameProjectConversionGuid);
                            ProjectTopologyProperty projectTopologyPropOld1 = metaObject.GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY) as ProjectTopologyProperty;
                            if (projectTopologyPropOld1 != null && projectTopologyPropOld1.Keys != null && projectTopologyPropOld1.Keys.Count > 0)
                            {
                                IEnumerator keys = projectTopologyPropOld1.Keys.GetEnumerator();
                                keys.MoveNext();
                                string stKey = keys.Current as string;
                                // IndexOf > 0 requires a non-empty prefix before the first dot;
                                // for key "abc.def.ghi" the frame project ID becomes "abc".
                                if (stKey != null && stKey.IndexOf(".") > 0)
                                {
                                    stFrameProjectID = stKey.Substring(0, stKey.IndexOf("."));
                                }
                            }
                        }
                    }
                    else
                    {
                        stFrameProjectID = fp.ProjectID;
                    }
                }

                // When no ID could be found, the save is skipped silently, without a log entry.
                if (String.IsNullOrEmpty(stFrameProjectID))
                {
                    return;
                }

                string stKey1 = stFrameProjectID + "." + _objectGuid.ToString() + "." + _stId;
                // A frame project ID that is not a GUID makes new Guid throw; that lands in the
                // catch below and is logged.
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, new Guid(stFrameProjectID));
                FdtProjectTopologyProperty2 projectTopologyProp = metaObject.GetProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY_2) as FdtProjectTopologyProperty2;
                if (projectTopologyProp == null)
                {
                    // A missing property is created holding only this one entry, keyed the same
                    // way as stKey1.
                    projectTopologyProp = new FdtProjectTopologyProperty2(stFrameProjectID, _objectGuid.ToString(), _stId, engineeringData);
                }
                else
                {
                    // The removal is needed because Dictionary.Add throws on an existing key;
                    // together these two steps overwrite the entry.
                    if (projectTopologyProp.ProjectTopologyDictionary.ContainsKey(stKey1))
                    {
                        projectTopologyProp.ProjectTopologyDictionary.Remove(stKey1);
                    }
                    projectTopologyProp.ProjectTopologyDictionary.Add(stKey1, engineeringData);
                }
                // This runs for both branches: any property with this GUID is removed and the
                // instance edited above is attached in its place.
                metaObject.RemoveProperty(FdtConstants.GUID_PROJECT_TOPOLOGY_PROPERTY_2);
                metaObject.AddProperty(projectTopologyProp);

                IEditor editor = null;
                // The first open editor showing this frame project object is passed to SetObject;
                // if none is open, editor stays null.
                foreach (IEditor ed in APEnvironment.Engine.EditorManager.GetEditors())
                {
                    if (ed.ObjectGuid == metaObject.ObjectGuid)
                    {
                        editor = ed;
                        break;
                    }
                }

                APEnvironment.ObjectMgr.SetObject(metaObject, true, editor);
            }
            catch (Exception ex)
            {
                // Errors are only logged, never rethrown, so callers cannot tell a failed save
                // from a successful one.
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), "Failed to save Project Topology Record: "+ex.Message);
            }
        }

        #endregion

        #region IDBRecord Members

        /// <summary>
        /// Gets the events object for the project topology item
        /// </summary>
        public DBRecordEvents2 Events
        {
            get
            {
                return _dbRecordEvents;
            }
        }

        /// <summary>
        /// Gets the lock state of the topology record
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return _bIsLocked;
            }
        }

        /// <summary>
        /// Locks the project topology item
        /// </summary>
        /// <returns>true on success, false on failure</returns>
        public bool Lock(UserInformation userInformation, out UserInformation lockedByUser)
        {
            // Always succeeds and never reports another lock holder, even if the record is already
            // locked.
            _bIsLocked = true;
            lockedByUser = null;
            _userInformation = userInformation;
            return true;
        }

        /// <summary>
        /// Trigger the DataChanged event
        /// </summary>
        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            // Uses the user information from the latest Lock call, which is null if Lock was never
            // called.
            _dbRecordEvents.OnDataChanged(this, _userInformation, changedData, changeInfo);
        }

        /// <summary>
        /// Unlocks the topology record
        /// </summary>
        public void Unlock()
        {
            // Only clears the flag; the stored user information is kept for later events.
            _bIsLocked = false;
        }


        #endregion
    }
    #endregion
}
