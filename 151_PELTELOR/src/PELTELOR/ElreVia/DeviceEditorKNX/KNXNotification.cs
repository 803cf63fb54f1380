/*
 * Keeps KNX devices consistent within a project. Once all system instances exist, it hooks object
 * adding and primary project switching, and it creates a static buffer of devices that have a
 * child KNX connector. KNXFilter also reads that buffer. An add is cancelled when the added object
 * has a KNX connector and its parent shares a top-level object with any buffered KNX device. When
 * the project structure reports an added or renamed KNX device with no identification value, each
 * of its connectors that carries the identification parameter gets a random nine-digit value.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    [TypeGuid("{F1A71214-FFE5-4744-8628-0FDA35D4CAB7}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorKNX.IKNXNotification")]
    public class KNXNotification : IKNXNotification, ISystemInstanceRequiresInitialization
    {
        #region ISystemInstanceRequiresInitialization Member

        public void OnAllSystemInstancesAvailable()
        {
            // Both handlers and the buffer are set up only here. Until this method runs,
            // _KnxBuffer is null, and KNXFilter and ObjectMgr_ObjectAdding both skip their checks.
            APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(ObjectMgr_ObjectAdding);
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);

            // The buffer uses IsKnx as its predicate.
            _KnxBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsKnx);
        }

        #endregion

        /// <summary>
        /// This is static so that KNXFilter can read it without an instance. It stays null until
        /// OnAllSystemInstancesAvailable runs.
        /// </summary>
        internal static IDeviceManagerBuffer _KnxBuffer;

        #region private methods

        private IProjectStructure _projectStructure;
        private bool _inProjectStructureChanged;

        /// <summary>
        /// Follows ParentObjectGuid links upward until it reaches an object whose parent guid is
        /// empty, and returns that top-level stub. It returns null for an empty guid or for an
        /// object that does not exist in the project.
        /// </summary>
        internal static IMetaObjectStub GetPlcDevice(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid) ;
                    while (mos.ParentObjectGuid != Guid.Empty)
                    {
                        mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mos.ParentObjectGuid);
                    }
                    return mos;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs for every object being added. Only device objects are checked, and only their
        /// connectors whose ModuleType equals KNX_TYPE.
        /// </summary>
        private void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            if ((e.Object as IDeviceObject) != null)
            {
                foreach (IConnector con in (e.Object as IDeviceObject).Connectors)
                {
                    if (con.ModuleType == KNXConstants.KNX_TYPE)
                    {
                        if (_KnxBuffer != null && _KnxBuffer.DeviceGuids != null)
                        {
                            foreach (Guid guid in _KnxBuffer.DeviceGuids)
                            {
                                // The new object's parent is resolved to its top-level object and
                                // compared with each buffered device's top-level object. Equal
                                // results cancel the add.
                                if (GetPlcDevice(e.ProjectHandle, e.ParentObjectGuid) ==
                                    GetPlcDevice(e.ProjectHandle, guid))
                                {
                                    e.Cancel(new Exception()); // the exception text must be empty
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects devices that have at least one KNX connector in the Child role.
        /// </summary>
        private bool IsKnx(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(KNXConstants.KNX_TYPE, ConnectorRole.Child).Count > 0;
        }
        

        /// <summary>
        /// Moves the Changed subscription to the new primary project. The old project is unhooked
        /// only when its handle matches the structure currently held, so at most one structure is
        /// hooked at a time.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // unsubscribe from old projects project structure
            if ((oldProject != null) && (_projectStructure != null) && 
                (oldProject.Handle == _projectStructure.ProjectHandle))
            {
                _projectStructure.Changed -= OnProjectStructureChanged;
                _projectStructure = null;
            }

            // subscribe from new projects project structure
            if (newProject != null)
            {
                _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
                _projectStructure.Changed += OnProjectStructureChanged;
            }
        }

        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            // do nothing if we are already processing an event -> prevent infinite recursion
            if (_inProjectStructureChanged)
                return;

            // Changes made inside a command or an undo/redo transaction are ignored, so
            // identifiers are assigned only for changes outside those contexts.
            if (e is PSChangedEventArgs3)
            {
                if ((e as PSChangedEventArgs3).TransactionContext == TransactionContext.Command 
                    || (e as PSChangedEventArgs3).TransactionContext == TransactionContext.UndoRedoTransaction)
                    return;
            }
            
            try
            {
                // The flag is cleared in the finally block below, so an exception inside the loop
                // does not leave this handler switched off.
                _inProjectStructureChanged = true;
                
                // project structure has changed -> check it
                foreach (IPSChange change in e.Changes)
                {
                    if ((change.Action == PSChangeAction.Add) || (change.Action == PSChangeAction.Rename))
                    {
                        
                        if (typeof(IDeviceObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                        {
                            int nHandle = change.AffectedNode.ProjectHandle;
                            Guid guid = change.AffectedNode.ObjectGuid;
                            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, guid);

                            //check if Device Is Knx
                            bool bIsType = true;
                            // bIsType starts as true. If the stub has neither kind of property
                            // that CheckDeviceProperties looks for, it stays true and the device
                            // is handled as KNX.
                            KNXNotification.CheckDeviceProperties(mos, ref bIsType, KNXConstants.KNX_TYPE);
                            if (bIsType)
                            {
                                // Check if identification number already exists.
                                bool bNewIdent = true;
                                // This first pass reads the object without modifying it. Any
                                // connector whose identification value is non-empty and not "0"
                                // marks the device as already identified, and then nothing is
                                // written.
                                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nHandle, guid);
                                if (mo != null)
                                {
                                    IDeviceObject devobj = mo.Object as IDeviceObject;
                                    if (devobj != null)
                                    {
                                        foreach (IConnector con in devobj.Connectors)
                                        {
                                            IParameter para = con.HostParameterSet.GetParameter(KNXConstants.IDENTIFICATION);
                                            if (para!=null && !String.IsNullOrEmpty(para.Value) && para.Value != "0") bNewIdent = false;
                                        }
                                    }
                                }
                                
                                if (bNewIdent)
                                {
                                    // change identification number
                                    try
                                    {
                                        // The object is opened for modification only once a new
                                        // identifier is known to be needed. The finally block
                                        // below commits it.
                                        mo = APEnvironment.ObjectMgr.GetObjectToModify(nHandle, guid);
                                        if (mo != null)
                                        {
                                            IDeviceObject devobj = mo.Object as IDeviceObject;
                                            if (devobj != null)
                                            {
                                                foreach (IConnector con in devobj.Connectors)
                                                {
                                                    IParameter para = con.HostParameterSet.GetParameter(KNXConstants.IDENTIFICATION);
                                                    if (para == null) continue;
                                                    
                                                    // Reads bytes 8 to 15 of a new Guid as a UInt64 and
                                                    // keeps the last nine decimal digits. For example,
                                                    // 12345678901234567890 becomes "234567890". Each
                                                    // connector gets its own value.
                                                    ulong randomident = BitConverter.ToUInt64(Guid.NewGuid().ToByteArray(), 8);
                                                    string strIdent = randomident.ToString();
                                                    para.Value = strIdent.Substring(strIdent.Length-9, 9);
                                                }


                                            }

                                        }
                                    }
                                    catch
                                    {
                                    }
                                    finally
                                    {
                                        // The commit happens even if assigning the identifiers
                                        // failed partway, as long as the object is still open for
                                        // modification.
                                        if (mo != null && mo.IsToModify) APEnvironment.ObjectMgr.SetObject(mo, true, null);
                                    }
                                }
                            }
                            
                           
                            
                        }
                    }

                }



            }
            catch
            {
            }
            finally
            {
                _inProjectStructureChanged = false;
            }

            
        }

        /// <summary>
        /// Sets bIsType from the first property that carries type information and returns true at
        /// that point. A device property with a DeviceIdentification is compared by its Type, and
        /// an explicit connector property is compared by its ModuleType. If no property qualifies,
        /// it returns false and leaves bIsType unchanged.
        /// </summary>
        public static bool CheckDeviceProperties(IMetaObjectStub mos, ref bool bIsType, int iType)
        {
            // if mos is device: enumerate props to check if Device is KNX
            foreach (IObjectProperty prop in mos.Properties)
            {
                // knx-bus-coupler
                if (prop is IDeviceProperty &&
                    (prop as IDeviceProperty).DeviceIdentification != null)
                {
                    bIsType = ((prop as IDeviceProperty).DeviceIdentification.Type == iType);
                    return true;
                }
                // knx-rcos
                if (prop is IExplicitConProperty)
                {
                    bIsType = ((prop as IExplicitConProperty).ModuleType == iType);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the selected device only when there is a primary project and exactly one node is
        /// selected. With no project, an empty selection, several selected nodes, or an object that
        /// is not a device, it returns null.
        /// </summary>
        public static IDeviceObject GetKNXDevice()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return null;
            }
            
            ISVNode[] svns = project.SelectedSVNodes;
            if (svns == null || svns.Length == 0)
            {
                return null;
            }
            
            // only allow if one device is selected
            if (svns.Length > 1)
            {
                return null;
            }

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(svns[0].ProjectHandle, svns[0].ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(svns[0].ProjectHandle, svns[0].ObjectGuid);
                if (mo != null)
                {
                    IDeviceObject devobj = (IDeviceObject)mo.Object;

                    // A device qualifies either through its own identification type or through any
                    // Parent-role connector whose ModuleType equals KNX_TYPE.
                    if (devobj.DeviceIdentification.Type == KNXConstants.KNX_TYPE)
                    {
                        return devobj;
                    }
                    else
                    {
                        foreach (IConnector local in devobj.Connectors)
                        {
                            if (local.ConnectorRole == ConnectorRole.Parent && local.ModuleType == KNXConstants.KNX_TYPE) return devobj;
                        }
                    }
                    return null;
                }
            }
            return null;
        }
        #endregion
    }
}
