/*
 * Walks the project structure from one device node through all of its device children and collects
 * one diagnosis object for each device or connector that carries a life-sign diagnosis parameter.
 * For each hit, it picks a concrete diagnosis class by matching the device's type key against
 * DeviceType attributes, which it finds by reflection over this assembly. If no class matches, it
 * falls back to DiagnosisBase. EtherCAT devices that ReadPdoConfigProvider marks for PDO reading
 * get a PDO-specific diagnosis instead. The type map is built once on first use, and the project
 * structure helper comes from the environment unless one is injected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Diagnosis
{
    class DiagnosisBuilder : IDiagnosisBuilder
    {
        /// <summary>
        /// Optional injected helper; when it is null, PSHelper fills it from APEnvironment on first
        /// use.
        /// </summary>
        IProjectStructureHelper _projectStructurHelper;
        /// <summary>
        /// Maps a device type key string to a diagnosis class; it stays null until DiagnosisTypes
        /// first builds it.
        /// </summary>
        Dictionary<string, Type> _diagnosisTypeDict;

        public DiagnosisBuilder(IProjectStructureHelper projectStructurHelper = null)
        {
            _projectStructurHelper = projectStructurHelper;
        }

        /// <summary>
        /// An unknown GUID gives a null node, and the overload below then returns without adding
        /// anything.
        /// </summary>
        public void GetDiagnosis(Guid objectGuid, IList<IDiagnosis> diagnosisList)
        {
            var deviceNode = PSHelper.FindNode(objectGuid);
            GetDiagnosis(deviceNode, diagnosisList);
        }

        /// <summary>
        /// Recursive. The caller's list is both the output and the duplicate filter, so the same
        /// list must be passed through every level.
        /// </summary>
        public void GetDiagnosis(IPSNode deviceNode, IList<IDiagnosis> diagnosisList)
        {
            if (deviceNode == null)
            {
                return;
            }

            if (diagnosisList == null)
            {
                return;
            }

            // Nodes whose object is not a device object produce nothing, and their children are
            // not visited either.
            var deviceObject = deviceNode.GetObject() as IDeviceObject;
            if (deviceObject == null)
            {
                return;
            }

            // The device's own parameter set is checked first; only the first life-sign parameter
            // found is used.
            var paramChild = GetDiagParameter(deviceObject);
            if (paramChild != null)
            {
                var diag = CreateDiagnosisInstance(deviceObject, paramChild);

                if (!diagnosisList.Contains(diag))
                {
                    diagnosisList.Add(diag);
                }
            }


            // The parent module GUID decides which connectors point up to the parent module, as
            // tested in IsConnectorToParent.
            var parentModuleGuid = deviceObject.MetaObject.ParentObjectGuid;
            // checking on devices
            foreach (IConnector connector in deviceObject.Connectors)
            {
                // Explicit connectors never get their own diagnosis entry.
                if (connector.IsExplicit)
                    continue;

                // A child-role connector is kept only when one of its adapters lists the parent
                // module.
                if (connector.ConnectorRole == ConnectorRole.Child && !IsConnectorToParent(connector, parentModuleGuid))
                    continue;

                // A parent-role connector is skipped when another connector, whose ConnectorId
                // equals this connector's HostPath, does not link to the parent module.
                if (connector.ConnectorRole == ConnectorRole.Parent)
                {
                    bool isBottomExist = false;
                    foreach (IConnector checkBottom in deviceObject.Connectors)
                    {
                        if (checkBottom.ConnectorId == connector.HostPath &&
                            !IsConnectorToParent(checkBottom, parentModuleGuid))
                        {
                            isBottomExist = true;
                            break;
                        }
                    }

                    if (isBottomExist)
                        continue;
                }

                // Connector diagnostics read the connector's host parameter set, not the device
                // parameter set.
                paramChild = GetDiagParameter(connector);
                if (paramChild != null)
                {
                    var diag = CreateDiagnosisInstance(deviceObject, paramChild, connector);

                    if (!diagnosisList.Contains(diag))
                    {
                        diagnosisList.Add(diag);
                    }
                }
            }

            // Each device child node is processed in the same way; any diagnosis already in the
            // list is not added again.
            foreach (var node in PSHelper.GetAllChildren<IDeviceObject>(deviceNode))
            {
                GetDiagnosis(node, diagnosisList);
            }
        }

        /// <summary>
        /// Returns the reflected class for the device's type key. It returns the PDO diagnosis for
        /// registered devices that PDO reading marks and that have an EtherCAT master, and
        /// DiagnosisBase otherwise. A null device or parameter throws ArgumentNullException.
        /// </summary>
        protected IDiagnosis CreateDiagnosisInstance(IDeviceObject deviceObject, IParameter2 parameter,
            IConnector connector = null,
            IObjectManager10 objMgr = null,
            IDeviceTypeTranslater devTypeTranslater = null)
        {
            if (deviceObject == null)
            {
                throw new ArgumentNullException("deviceObject");
            }

            if(parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            var devIdentification = deviceObject.DeviceIdentification;
            // For a plain identification, the key is the type number alone, such as "40000".
            var deviceTypeKey = devIdentification.Type.ToString();
            var modIden = devIdentification as IModuleIdentification;
            if (modIden != null)
            {
                // For a module identification, the key becomes "type:moduleId", such as
                // "4096:385320784". It must equal a DeviceTypeAttribute.ToString() value for the
                // lookup below to succeed.
                deviceTypeKey = string.Format("{0}:{1}", modIden.Type, modIden.ModuleId);
            }

            if (DiagnosisTypes.ContainsKey(deviceTypeKey))
            {
                Type type = DiagnosisTypes[deviceTypeKey];
                var bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

                // Single throws InvalidOperationException unless the registered class has exactly
                // one constructor with five parameters.
                var constrcutor = type.GetTypeInfo().GetConstructors(bindingFlags).Single(x => x.GetParameters().Count() == 5);
                

                // The order must match the five-parameter constructors: device, parameter,
                // connector, object manager, translator.
                Object[] args = new Object[]
                {
                    deviceObject, parameter, connector, objMgr, devTypeTranslater,
                };

                ReadPDODeviceInfo readPdoNodeInfo;
                // The PDO path is tried only for device types found in DiagnosisTypes.
                if (ReadPdoConfigProvider.IsReadFromPdo(devIdentification, out readPdoNodeInfo))
                {
                    var foo = new EtherCatSlaveDevicePDODiagnosis(deviceObject, parameter, readPdoNodeInfo,
                        connector, objMgr, devTypeTranslater);

                    var ecatMasterConnector = APEnvironment.EtherCATDeviceHelper.GetConnectorECATMaster(connector);
                    if (ecatMasterConnector != null)
                    {
                        var masterMeta = ecatMasterConnector.GetDeviceObject().MetaObject;
                        if (masterMeta != null)
                        {
                            // Loads the object dictionary for this device and connector, then
                            // fetches the entry at the PDO info's index and subindex, which the
                            // PDO diagnosis uses as its ItemObject.
                            var manager = APEnvironment.ODManagerFactory.Create();
                            manager.Load(deviceObject, connector.ConnectorId);
                            var item = manager.FindItemObject((uint)readPdoNodeInfo.Index, (ushort)readPdoNodeInfo.SubIndex);
                            foo.ItemObject = item;
                            // The master GUID, slave GUID and connector ID are written into the
                            // PDO info after the diagnosis has been built with it.
                            readPdoNodeInfo.MasterGuid = masterMeta.ObjectGuid;
                            readPdoNodeInfo.SlaveGuid = deviceObject.MetaObject.ObjectGuid;
                            readPdoNodeInfo.ConnectorId = connector.ConnectorId;
                            // If no master connector or no master meta object is found, control
                            // falls through to the reflected constructor below.
                            return foo;
                        }
                    }

                }

                // search constructor with signuature that we used
                return constrcutor.Invoke(args) as IDiagnosis;

            }

            // Device types with no registered class get the generic diagnosis.
            return new DiagnosisBase(deviceObject, parameter, connector, objMgr, devTypeTranslater);
        }

        /// <summary>
        /// Scans only the assembly that contains DiagnosisBuilder, keeping concrete types that
        /// implement IDiagnosis.
        /// </summary>
        protected IEnumerable<Type> GetTypesOfIGeneralDiagnosis()
        {
            Type itemType = typeof(DiagnosisBuilder);
            return Assembly.GetAssembly(itemType).GetLoadableTypes().
                Where(x => typeof(IDiagnosis).IsAssignableFrom(x) && !x.IsInterface && !x.IsAbstract);
        }

        /// <summary>
        /// Built lazily on first access and reused afterwards. Dictionary.Add throws
        /// ArgumentException if two attributes produce the same key string.
        /// </summary>
        protected Dictionary<string, Type> DiagnosisTypes
        {
            get
            {
                if (_diagnosisTypeDict == null)
                {
                    _diagnosisTypeDict = new Dictionary<string, Type>();
                    foreach (var type in GetTypesOfIGeneralDiagnosis())
                    {
                        // get type of custom attribute of this type
                        object[] attributes = type.GetCustomAttributes(typeof(DeviceTypeAttribute), false);
                        // Types without a DeviceType attribute, such as DummyDiagnosis, are never
                        // put in the map.
                        if (attributes != null && attributes.Any())
                        {
                            // every implemetation of IGeneralDiagnosis should has at least a device type definition
                            // though, we don't know if it's complete.
                            foreach (Attribute attr in attributes)
                            {
                                string defInfo = ((DeviceTypeAttribute)attr).ToString();
                                // A class with several attributes, such as BuiltInIODiagnosis, is
                                // stored once under each key.
                                _diagnosisTypeDict.Add(defInfo, type);
                            }
                        }
                    }
                }

                return _diagnosisTypeDict;
            }
        }

        /// <summary>
        /// Returns true as soon as any adapter on the connector lists the given module GUID; a
        /// connector with no adapters returns false.
        /// </summary>
        private bool IsConnectorToParent(IConnector connector, Guid guidParent)
        {
            foreach (IAdapter adapt in connector.Adapters)
            {
                foreach (Guid modUid in adapt.Modules)
                {
                    if (modUid == guidParent)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first host parameter marked DTLifeSign, or null if there is none.
        /// </summary>
        private IParameter2 GetDiagParameter(IConnector connector)
        {
            foreach (IParameter param in GetParameterSet(connector))
            {
                var param2 = param as IParameter2;
                if (param2 != null && param2.DiagType == DiagType.DTLifeSign)
                {
                    return param2;
                }
            }

            return null;
        }

        /// <summary>
        /// Same rule as the connector overload, applied to the device parameter set.
        /// </summary>
        private IParameter2 GetDiagParameter(IDeviceObject deviceObj)
        {
            foreach (IParameter param in GetParameterSet(deviceObj))
            {
                var param2 = param as IParameter2;
                if (param2 != null && param2.DiagType == DiagType.DTLifeSign)
                {
                    return param2;
                }
            }

            return null;
        }

        private IParameterSet GetParameterSet(IConnector connector)
        {
            if (connector != null)
            {
                return connector.HostParameterSet;
            }

            return null;
        }

        private IParameterSet GetParameterSet(IDeviceObject deviceObject)
        {
            if (deviceObject != null)
            {
                return deviceObject.DeviceParameterSet;
            }

            return null;
        }

        /// <summary>
        /// Resolved once from APEnvironment when nothing was injected, then cached.
        /// </summary>
        private IProjectStructureHelper PSHelper
        {
            get
            {
                if (_projectStructurHelper == null)
                {
                    _projectStructurHelper = APEnvironment.PSHelper;
                }

                return _projectStructurHelper;
            }
        }
    }
}
