using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Represents the commissioning object manager that should be implemented by a ElreVia component in order to
    /// extend its commissioning behavior.
    /// </summary>
    [TypeGuid("{885BDC3F-76F4-420E-89FD-82BB224259D2}")]
    [SystemInterface("PelreLin.FenlaRex.Commission.ICommissioningObjectManager")]
	internal class CommissionObjectManager : ICommissioningObjectManager, ISystemInstanceRequiresInitialization
	{
        /// <summary>
        /// Gets an enumeration of all task guids for which commissioning objects are available. <br/>
        /// The listed task guids may also appear in the other commissioning managers.
        /// </summary>
        public IEnumerable<Guid> Tasks
        {
            // The keys reflect the last refresh only. This getter never triggers a refresh, so the
            // list can lag behind object adds and removes.
            get { return _commObjects.Keys; }
        }

        /// <summary>
        /// Gets an enumeration of all commissioning objects of <paramref name="taskGuid"/> that are updated according to current state of application <paramref name="appGuid"/>.
        /// </summary>
        /// <param name="taskGuid">The guid of a task</param>
        /// <param name="appGuid">The guid of an application</param>
        public IEnumerable<ICommissioningObject> GetCommissioningObjects(Guid taskGuid, Guid appGuid)
        {
            // Objects are rebuilt when the tree has changed or a different application is asked
            // for, since the cache holds objects for one application only.
            if (_refreshRequired || appGuid != _appGuid)
            {
                UpdateCommissioningObjects(Engine.Projects.PrimaryProject.Handle, appGuid);
            }
            // An unknown task gives an empty list, never null. The Select only casts each item to
            // the interface type.
            return _commObjects.ContainsKey(taskGuid) ? _commObjects[taskGuid].Select<CommissioningObject, ICommissioningObject>(obj => obj) : new List<ICommissioningObject>();
        }

        /// <summary>
        /// Gets an enumeration of all commissioning objects contained in <paramref name="appGuid" />.
        /// </summary>
        public IEnumerable<ICommissioningObject> GetCommissioningObjects(Guid appGuid)
        {
            // Same refresh rule as the per-task overload. The result is lazy and reads the shared
            // cache, which the next refresh clears.
            if (_refreshRequired || appGuid != _appGuid)
            {
                UpdateCommissioningObjects(Engine.Projects.PrimaryProject.Handle, appGuid);
            }
            return _commObjects.Values.SelectMany(val => val);
        }

        /// <summary>
        /// Gets the commissioning object according to the input object guid
        /// </summary>
        /// <param name="objectGuid">The guid of commissioning object</param>
        /// <param name="appGuid">The guid of application</param>
        public ICommissioningObject GetCommissioningObject(Guid objectGuid, Guid appGuid)
        {
            // Attention: take care of performance issue on the following LINQ operations
            return GetCommissioningObjects(appGuid).Where(commObj => commObj.ObjectGuid == objectGuid)?.FirstOrDefault<ICommissioningObject>();
        }

        /// <summary>
        /// Update language model of commference file
        /// </summary>
        /// <param name="projectHandle">The project working on</param>
        /// <param name="appGuid">The guid of comference application</param>
        /// <param name="devGuid">The guid of master</param>
        private void PutLanguageModel(int projectHandle, Guid appGuid, Guid devGuid)
        {
            // The provider keeps a reference to this manager, so the language model it builds
            // reads this manager's commissioning objects.
            var provider = new LanguageModelProvider(this, projectHandle, appGuid, devGuid);
            APEnvironment.LanguageModelMgr.PutLanguageModel(provider, false);
        }

        /// <summary>
        /// Remove language model of commference file
        /// </summary>
        private void RemoveLanguageModel(int projectHandle, Guid appGuid)
        {
            // The model is keyed by an object guid derived from the application guid, not by the
            // application guid itself.
            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(projectHandle, CommissioningHelper.GetObjectGuid(appGuid));
        }

        /// <summary>
        /// Gets all controllers with commissioning objects
        /// </summary>
        private Dictionary<Guid, ICommissionDataModel> GetAllCommissioningObjects(int projectHandle, Guid appGuid)
        {
            // Maps each device guid to its data model. Devices with no matching configuration are
            // left out, and an application with no host controller gives an empty map.
            var modelCreator = new CommissionModelCreator();
            var commissioningObjects = new Dictionary<Guid, ICommissionDataModel>();
            IMetaObjectStub currentAppStub = ObjectMgr.GetMetaObjectStub(projectHandle, appGuid);
            // A device counts only if its host stub is the same one as the application's host, so
            // devices under other controllers are skipped.
            IMetaObjectStub hostCpuStub = CommissioningHelper.GetHostStub(ObjectMgr, projectHandle, currentAppStub.ObjectGuid);
            if (hostCpuStub != null && hostCpuStub.ObjectGuid != Guid.Empty)
            {
                foreach (Guid deviceGuid in _deviceBuffer.DeviceGuids)
                {
                    IMetaObjectStub deviceHostStub = CommissioningHelper.GetHostStub(ObjectMgr, projectHandle, deviceGuid);
                    if (deviceHostStub == null || deviceHostStub.ObjectGuid == Guid.Empty
                        || deviceHostStub.ObjectGuid != hostCpuStub.ObjectGuid)
                    {
                        continue;
                    }

                    IMetaObjectStub deviceStub = ObjectMgr.GetMetaObjectStub(projectHandle, deviceGuid);
                    // With checkHost set to true, the configuration must also support the host
                    // controller's identification.
                    if (FindConfiguration(deviceStub, true, out CommissioningObjectConfiguration configuration))
                    {
                        ICommissionDataModel model = modelCreator.Create(projectHandle, deviceGuid, configuration);
                        commissioningObjects.Add(deviceGuid, model);
                    }
                }
            }
            return commissioningObjects;
        }

        /// <summary>
        /// Retrieves commissioning objects if the object can be recognized by commissioning object manager.
        /// </summary>
        /// <param name="mos">The metaobject stub of device to be checked</param>
        /// <param name="checkHost">check host state if it's true</param>
        /// <param name="commObjConfig">Result: The commissioning objects</param>
        private bool FindConfiguration(IMetaObjectStub mos, bool checkHost, out CommissioningObjectConfiguration commObjConfig)
        {
            // The out value stays null on every false return.
            commObjConfig = null;
            if (mos == null)
            {
                return false;
            }

            IDeviceIdentification hostID = null;
            if (checkHost)
            {
                var hostStub = CommissioningHelper.GetHostStub(ObjectMgr, mos.ProjectHandle, mos.ObjectGuid);
                // When the host is not a device object, hostID is null and the configuration alone
                // decides whether a null identification is supported.
                hostID = (ObjectMgr.GetObjectToRead(hostStub.ProjectHandle, hostStub.ObjectGuid).Object as IDeviceObject5)?.DeviceIdentificationNoSimulation;
            }
            // The first configuration that matches wins, so the order of the provider's list
            // decides which one is used.
            foreach (var configuration in _commissionConfigProvider.CommissionConfiguration)
            {
                if (checkHost && !configuration.IsSupportedController(hostID))
                {
                    continue;
                }

                if (configuration.IsSupportedObject(mos))
                {
                    commObjConfig = configuration;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether the device object's configuration can be found or not
        /// </summary>
        private bool IsCommissionObject(IDeviceManagerInfo obj)
        {
            // This is the filter passed to the device buffer, so it runs without the host check.
            // The host is checked later, in GetAllCommissioningObjects.
            var stub = ObjectMgr.GetMetaObjectStub(obj.ProjectHandle, obj.ObjectGuid);
            if (stub == null)
            {
                return false;
            }
            // The discard means only whether a configuration exists is needed here, not which one.
            return FindConfiguration(stub, false, out _);
        }

        /// <summary>
        /// Process before compiling
        /// </summary>
        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            Guid applicationGuid = e.ApplicationGuid;
            IProject primaryProject = Engine.Projects.PrimaryProject;
            // Only compiles of a hidden application object in the primary project are handled.
            // Other applications compile unchanged.
            if (primaryProject != null &&
                ObjectMgr.ExistsObject(primaryProject.Handle, applicationGuid) &&
                CommissioningHelper.IsHiddenApplicationObject(ObjectMgr.GetMetaObjectStub(primaryProject.Handle, applicationGuid)))
            {
                // Removing the handler before adding it keeps it registered once, however many
                // compiles run.
                ObjMgr.ProjectClosing -= OnProjectClosing;
                ObjMgr.ProjectClosing += OnProjectClosing;
                // The refresh runs before the language model is put, because the provider built
                // below reads these objects.
                UpdateCommissioningObjects(primaryProject.Handle, applicationGuid);
                var parent = CommissioningHelper.GetHostStub(ObjectMgr, primaryProject.Handle, applicationGuid);
                // The old model is removed first so the new one replaces it rather than sitting
                // beside it.
                RemoveLanguageModel(primaryProject.Handle, applicationGuid);
                PutLanguageModel(primaryProject.Handle, applicationGuid, parent.ObjectGuid);
            }
        }

        /// <summary>
        /// Process object removed event
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            // Only marks the cache as stale. The rebuild waits until the next query or compile.
            _refreshRequired = true;
        }

        /// <summary>
        /// Process object added event
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            _refreshRequired = true;
        }

        /// <summary>
        /// Update commissioning objects according to the input parameters
        /// </summary>
        /// <param name="projectHandle">The project to be worked on</param>
        /// <param name="appGuid">The guid of application</param>
        private void UpdateCommissioningObjects(int projectHandle, Guid appGuid)
        {
            // Clearing first means a failure partway through leaves a partial cache with
            // _refreshRequired still true, so the next query rebuilds it.
            _commObjects.Clear();
            var commObjIDs = GetAllCommissioningObjects(projectHandle, appGuid);
            foreach (var key in commObjIDs.Keys)
            {
                var metaObj = ObjectMgr.GetObjectToRead(projectHandle, key);
                // Entries whose object cannot be read as IDeviceObject16 are dropped without
                // notice.
                if (metaObj?.Object is IDeviceObject16 deviceObj)
                {
                    // Objects are grouped by their bus task, and each one keeps the cycle time
                    // reported for that task.
                    Guid taskGuid = deviceObj.GetBusTask(out long cycleTime);
                    if (_commObjects.ContainsKey(taskGuid))
                    {
                        _commObjects[taskGuid].Add(new CommissioningObject(key, cycleTime, "_delta_comm_dd9bf0fc_de86_4192_846a_f36c2b551e65", projectHandle, commObjIDs[key]));
                    }
                    else
                    {
                        _commObjects.Add(taskGuid, new List<CommissioningObject>() { new CommissioningObject(key, cycleTime, "_delta_comm_dd9bf0fc_de86_4192_846a_f36c2b551e65", projectHandle, commObjIDs[key]) });
                    }
                }
            }

            // These two fields are set only after a full rebuild. Together they are the cache key
            // checked by the GetCommissioningObjects overloads.
            _refreshRequired = false;
            _appGuid = appGuid;
        }

        /// <summary>
        /// Switch application back to config mode when closing project
        /// </summary>
        private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            // Only the closing of the primary project leaves online configuration mode. Other
            // projects are ignored.
            if (Engine.Projects.PrimaryProject.Handle != e.ProjectHandle)
            {
                return;
            }

            IMetaObjectStub applicationStub = GetOnlineConfigModeApplication();
            if (applicationStub != null)
            {
                IMetaObjectStub parent = CommissioningHelper.GetHostStub(ObjMgr, applicationStub.ProjectHandle, applicationStub.ObjectGuid);
                var args = new string[] {
                    parent.ProjectHandle.ToString(),
                    parent.ObjectGuid.ToString() };
                // The command receives the host's project handle and guid as strings, in that
                // order.
                CmdMgr.ExecuteCommand(OnlineConfigModeCommandGuid, args);
            }
        }

        /// <summary>
        /// Gets the online configuration mode application
        /// </summary>
        private IMetaObjectStub GetOnlineConfigModeApplication()
        {
            // Returns the first hidden application found. Only one is expected to be in online
            // configuration mode.
            foreach (var stub in CommissioningHelper.GetAllApplications())
            {
                if (CommissioningHelper.IsHiddenApplicationObject(stub))
                {
                    return stub;
                }
            }
            return null;
        }

        /// <summary>
        /// Command manager of ElreVia
        /// </summary>
        protected ICommandManager12 CmdMgr
        {
            get { return Engine.CommandManager as ICommandManager12; }
        }

        /// <summary>
        /// ElreVia engine
        /// </summary>
        protected IEngine Engine
        {
            // Each service is fetched once on first use and then cached in its field.
            get { return _engine ?? (_engine = APEnvironment.Engine); }
        }

        /// <summary>
        /// Online manager of ElreVia 
        /// </summary>
        protected IOnlineManager OnlineMgr
        {
            get { return _onlineMgr ?? (_onlineMgr = APEnvironment.OnlineMgr); }
        }

        /// <summary>
        /// Object manager of ElreVia
        /// </summary>
        protected IObjectManager ObjectMgr
        {
            get { return _objectMgr ?? (_objectMgr = APEnvironment.ObjectMgr); }
        }

        protected ICompilerVersionManager6 CompilerVersionMgr
        {
            get { return _compilerVersionMgr ?? (_compilerVersionMgr = APEnvironment.CompilerVersionMgr); }
        }

        protected ILanguageModelManager LanguageModelMgr
        {
            get { return _languageModelMgr ?? (_languageModelMgr = APEnvironment.LanguageModelMgr); }
        }

        protected IDeviceManager DeviceMgr
        {
            get { return _deviceMgr ?? (_deviceMgr = APEnvironment.DeviceMgr); }
        }

        /// <summary>
        /// Reads the same service as ObjectMgr. Event subscriptions go through this property.
        /// </summary>
        protected IObjectManager ObjMgr
        {
            get { return _objMgr ?? (_objMgr = APEnvironment.ObjectMgr); }
        }

        private IEngine _engine;
        private IOnlineManager _onlineMgr;
        private IObjectManager _objectMgr;
        private ICompilerVersionManager6 _compilerVersionMgr;
        private ILanguageModelManager _languageModelMgr;
        private IDeviceManager _deviceMgr;
        private IObjectManager _objMgr;

        // Device Buffer for a more efficient check of all devices in a device tree
        private IDeviceManagerBuffer _deviceBuffer;

        // The inidacator for refreshing the commissioning objects
        private bool _refreshRequired = true;

        // The provider of Commissioning configuration guid
        private readonly CommissionConfigrationProvider _commissionConfigProvider = CommissionConfigrationProvider.Instance();

        // The commissioning objects in the project
        private readonly Dictionary<Guid, ICollection<CommissioningObject>> _commObjects = new Dictionary<Guid, ICollection<CommissioningObject>>();

        // Record the available application
        private Guid _appGuid = Guid.Empty;

        // The guid of online configuration mode command
        protected readonly Guid OnlineConfigModeCommandGuid = new Guid("{E4E9AA66-6467-45be-A112-9086F990F4BC}");

        #region <ISystemInstanceRequiresInitialization members>

        /// <summary>
        /// Responsible for initializing a system instance.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Refresh the commissioning objects upon adding
            ObjMgr.ObjectAdded += OnObjectAdded;

            // Refresh the commissioning objects upon removing
            ObjMgr.ObjectRemoved += OnObjectRemoved;

            // put language model before compilation
            LanguageModelMgr.BeforeCompile += OnBeforeCompile;

            // Buffer all devices for a more efficient check
            _deviceBuffer = DeviceMgr.CreateDeviceBuffer(IsCommissionObject);
        }

        #endregion
    }
}
