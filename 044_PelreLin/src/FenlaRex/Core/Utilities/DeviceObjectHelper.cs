/*
 * Creates, looks up and inspects device objects in the primary project through the engine's object
 * manager, and works out EtherCAT slave addresses. AddDeviceObject builds a device from factory
 * constructor strings and moves it under a matching connector of the parent if one exists. It then
 * picks a unique name and registers the object with the object manager. The EtherCAT calls are
 * meant to be chained: IsEtherCATAddressAutoConfig reads the master's auto-config flag and
 * connector, and GetEtherCATSlaveAddress uses both to either count slaves in the master's IO tree
 * or read the slave's own address parameter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.OptionSetting;
#pragma warning disable CS1587 // XML comment is not placed on a valid language element

namespace PelreLin.FenlaRex.Core.Utilities
{
    public class DeviceObjectHelper : IDeviceObjectHelper, IUtility
    {
        /// <summary>
        /// Single shared instance, reached through Instance; the private constructor keeps other
        /// code from creating more.
        /// </summary>
        private static readonly DeviceObjectHelper instance = new DeviceObjectHelper();

        private const long AUTOCONFIG_PARAMETER = 805306368;        //0x30000000
        private const long PARAM_ETHERCAT_ADDRESS = 1074855936;     //0x40070000
        /// <summary>
        /// First address handed out in auto-config mode; each enabled slave met before the target
        /// adds one to it.
        /// </summary>
        private const int ETHERCAT_AUTO_CONFIG_START_ADDRESS = 1001;
        private const int ETHERCAT_SLAVE_DEVICE_TYPE = 65;
        private const int ETHERCAT_MASTER_DEVICE_TYPE = 64;

        private DeviceObjectHelper()
        {
        }

        public static DeviceObjectHelper Instance
        {
            get { return instance; }
        }

        protected IObjectManager8 ObjectManager
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }

        protected int ProjectHandle
        {
            get
            {
                // Read again on every access, so it always follows whichever project is currently
                // primary.
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        protected IObjectFactory ObjectFactory
        {
            get
            {
                // Each access calls CreateInstance again instead of caching the result, so Create
                // and ObjectCreated in AddDeviceObject each obtain their own factory reference.
                return ComponentManager.Singleton.CreateInstance<IObjectFactory>(TypeGuidConstants.GUID_DEVICE_OBJECT_FACTORY);
            }
        }

        public Guid AddDeviceObject(int type, string deviceId, string version, string moduleId, Guid parentObjectGuid, Guid objectGuid, string deviceName, int index)
        {
            if (deviceId == null)
                throw new ArgumentNullException("deviceId");
            if (version == null)
                throw new ArgumentNullException("version");

            Guid guid = Guid.Empty;
            try
            {
                //Create Device Object
                string[] ctorParametersRef;
                // Both arrays hold the same seven constructor strings; only the module id and the
                // fifth entry ("0" without a module, "1" with one) differ.
                if (string.IsNullOrEmpty(moduleId))
                    ctorParametersRef = new string[7]
                        {
                            type.ToString(CultureInfo.InvariantCulture),
                            deviceId,
                            version,
                            "",
                            "0",
                            ProjectHandle.ToString(),
                            parentObjectGuid.ToString()
                        };
                else
                    ctorParametersRef = new string[7]
                        {
                        type.ToString(CultureInfo.InvariantCulture),
                        deviceId,
                        version,
                        moduleId,
                        "1",
                        ProjectHandle.ToString(),
                        parentObjectGuid.ToString()
                        };

                var iobject9 = ObjectFactory.Create(ctorParametersRef);
                var device = iobject9 as IDeviceObject;
                // If the parent has a connector sub-object whose interface equals this device's
                // first connector interface, the device is added under that connector instead of
                // directly under the parent.
                var childConnector = GetMatchedConnector(parentObjectGuid, device);
                if (childConnector != Guid.Empty)
                    parentObjectGuid = childConnector;

                string name = deviceName;
                // A missing name falls back to the device's DefaultInstanceName, or to its Name
                // when that is empty.
                if (string.IsNullOrEmpty(name))
                {
                    var info = device.DeviceInfo as IDeviceInfo4;
                    name = string.IsNullOrEmpty(info.DefaultInstanceName) == false ? info.DefaultInstanceName : info.Name;
                }

                //add device and set unique name
                string uniqueName;
                // With the EnableCDSNamingRule option off, a unified name is tried first and made
                // unique within the root controller; if GetName fails, the plain name is used
                // unchanged. With the option on, the name is made unique relative to the parent.
                if (OptionsHelper.EnableCDSNamingRule == false)
                {
                    string unifiedName;
                    if (DeviceUnifiedNameHelper.Instance.GetName(device.DeviceIdentification, name, out unifiedName, parentObjectGuid))
                    {
                        var rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(parentObjectGuid, ProjectHandle);
                        uniqueName = DeviceNameHelper.Instance.GetUniqueName(unifiedName, rootControllerGuid, objectGuid);
                    }
                    else
                        uniqueName = name;
                }
                else
                    uniqueName = DeviceNameHelper.Instance.CreateUniqueIdentifier(name, parentObjectGuid);
                // parentObjectGuid may by now be the matched connector's guid, and the returned
                // guid is the one reported to ObjectCreated, so that call has to come after
                // AddObject.
                guid = ObjectManager.AddObject(ProjectHandle, parentObjectGuid, objectGuid, iobject9, uniqueName, index);
                ObjectFactory.ObjectCreated(ProjectHandle, guid);
            }
            catch (Exception)
            {
                throw;
            }
            return guid;
        }

        public IDeviceObject GetDeviceObject(Guid objGuid)
        {
            return this.GetDeviceObject(objGuid, -1);
        }

        /// <summary>
        /// A projectHandle of -1 means the primary project. Non-device objects and any exception
        /// during lookup both give null.
        /// </summary>
        public IDeviceObject GetDeviceObject(Guid objGuid, int projectHandle)
        {
            try
            {
                if (objGuid == Guid.Empty)
                    return null;

                if (projectHandle == -1)
                    projectHandle = ProjectHandle;

                IMetaObjectStub metaObjectStub = this.ObjectManager.GetMetaObjectStub(projectHandle, objGuid);
                // The stub's type is checked first so that only device objects are opened for
                // reading.
                if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                    return ObjectManager.GetObjectToRead(projectHandle, objGuid).Object as IDeviceObject;
            }
            catch
            {
                return null;
            }
            return null;
        }

        public IDeviceObject GetDeviceObject(IPSNode node)
        {
            if (node == null)
                return null;

            if (typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
                return node.GetObject(false) as IDeviceObject;
            return null;
        }

        /// <summary>
        /// Returns the identification without simulation; the private overload's false path returns
        /// the plain DeviceIdentification.
        /// </summary>
        public IDeviceIdentification GetDeviceId(IPSNode node)
        {
            return this.GetDeviceId(node, true);
        }

        private IDeviceIdentification GetDeviceId(IPSNode node, bool noSimulation)
        {
            var deviceObject = this.GetDeviceObject(node);

            if (deviceObject == null)
                return null;

            if (noSimulation)
                return (deviceObject as IDeviceObject5).DeviceIdentificationNoSimulation;

            return deviceObject.DeviceIdentification;
        }

        public IDeviceIdentification GetDeviceId(int projectHandle, Guid objectGuid)
        {
            IPSNode pSNode = ProjectStructureHelper.Instance.FindNode(objectGuid, projectHandle);
            return this.GetDeviceId(pSNode);
        }

        /// <summary>
        /// Returns the first connector whose ConnectorId equals connectorId, or null when there is
        /// none or devObj is null.
        /// </summary>
        public IConnector GetConnector(IDeviceObject devObj, int connectorId)
        {
            if (devObj == null)
                return null;

            var objs = devObj.Connectors;
            foreach (IConnector conn in objs)
            {
                if (conn.ConnectorId == connectorId)
                    return conn;
            }

            return null;
        }

        public IConnector GetConnector(IDeviceObject devObj, PELTELOR.ElreVia.DeviceObject.ConnectorRole role, string interfaceName)
        {
            if (devObj == null)
                return null;

            var objs = devObj.Connectors;

            return DeviceTypeHelper.Instance.GetConnector(objs, role, interfaceName);
        }

        /// <summary>
        /// Always returns a new list, empty for a null device, so callers can enumerate the result
        /// without a null check.
        /// </summary>
        public IEnumerable<IConnector> GetConnectors(IDeviceObject devObj, PELTELOR.ElreVia.DeviceObject.ConnectorRole role)
        {
            var conns = new List<IConnector>();
            if (devObj == null)
                return conns;

            var objs = devObj.Connectors;
            foreach (IConnector conn in objs)
            {
                if (conn.ConnectorRole == role)
                    conns.Add(conn);
            }

            return conns;
        }

        public IEnumerable<IConnector> GetConnectors(IDeviceObject deviceObject, IEnumerable<string> interfaces)
        {
            if (deviceObject == null)
                return new List<IConnector>();

            return DeviceTypeHelper.Instance.GetConnectors(deviceObject.Connectors, interfaces);
        }

        /// <summary>
        /// Creates a device object from only type, id and version, used here just to run the
        /// interface match; this method does not add it to the project.
        /// </summary>
        public Guid GetMatchedConnector(Guid parentObjectGuid, int type, string deviceId, string version)
        {
            string[] ctorParametersRef = new string[3]
            {
                    type.ToString(CultureInfo.InvariantCulture),
                    deviceId,
                    version
            };

            var iobject9 = this.ObjectFactory.Create(ctorParametersRef);
            var device = iobject9 as IDeviceObject;
            return this.GetMatchedConnector(parentObjectGuid, device);
        }

        /// <summary>
        /// Only the interface of the device's first connector is compared. Guid.Empty comes back
        /// for an empty parent guid, a device without connectors, an empty interface or no match;
        /// otherwise the first sub-object of the parent that is an IConnector10 with the same
        /// interface wins.
        /// </summary>
        public Guid GetMatchedConnector(Guid parentObjectGuid, IDeviceObject devObj)
        {
            Guid guid = Guid.Empty;
            if (parentObjectGuid == Guid.Empty)
                return guid;
            string connInterface = null;
            if (devObj == null || devObj.Connectors == null || devObj.Connectors.Count == 0)
                return guid;
            else
                connInterface = (string)devObj.Connectors[0].Interface;
            if (!string.IsNullOrEmpty(connInterface))
            {
                foreach (var connObjGuid in
                        ((IDeviceObject)this.ObjectManager.GetObjectToRead(ProjectHandle, parentObjectGuid).Object)
                            .MetaObject.SubObjectGuids)
                {
                    IConnector10 connector = ObjectManager.GetObjectToRead(ProjectHandle, connObjGuid).Object as IConnector10;
                    // InvariantCulture comparison is case-sensitive, so interfaces differing only
                    // in case do not match.
                    if (null != connector && connector.Interface.Equals(connInterface, StringComparison.InvariantCulture))
                        return connObjGuid;
                }
            }
            return guid;
        }

        /// <summary>
        /// The return value says whether the flag could be read, not whether auto-config is on;
        /// isAutoConfig carries that. Only devices whose no-simulation type equals the master type
        /// are looked at.
        /// </summary>
        public bool IsEtherCATAddressAutoConfig(IDeviceObject deviceObject, out IConnector masterConnector, out bool isAutoConfig)
        {
            isAutoConfig = false;
            masterConnector = null;

            if (deviceObject == null)
                return false;

            var _deviceObj = deviceObject as IDeviceObject5;
            if (_deviceObj == null)
                return false;

            // we couldn't get master information, so no configuration could be done
            if (_deviceObj.DeviceIdentificationNoSimulation.Type != ETHERCAT_MASTER_DEVICE_TYPE)
                return false;

            try
            {
                foreach (IConnector connector in deviceObject.Connectors)
                {
                    // The first connector with the Parent role is taken as the master connector.
                    if (connector.ConnectorRole == PELTELOR.ElreVia.DeviceObject.ConnectorRole.Parent)
                    {
                        // Set before the parameter is read, so if the read throws, masterConnector
                        // stays set while the method returns false.
                        masterConnector = connector;
                        var autoParam = ((IDataElement)connector.HostParameterSet.GetParameter(AUTOCONFIG_PARAMETER)).Value;

                        // param value is 0 or 1
                        var autoConfig = Convert.ToBoolean(Convert.ToUInt32(autoParam, CultureInfo.InvariantCulture));
                        isAutoConfig = autoConfig;

                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Returns true for any device whose no-simulation type is the slave type, even if the
        /// address lookup then yields 0; false only for null, non-IDeviceObject5 or other device
        /// types.
        /// </summary>
        public bool GetEtherCATSlaveAddress(bool isAutoConfig, IConnector masterConnector, IDeviceObject deviceObject, out uint address)
        {
            address = 0;

            if (deviceObject == null)
                return false;

            var _deviceObj = deviceObject as IDeviceObject5;
            if (_deviceObj == null)
                return false;

            if (_deviceObj.DeviceIdentificationNoSimulation.Type != ETHERCAT_SLAVE_DEVICE_TYPE)
                return false;

            if (isAutoConfig)
            {
                // Auto-config mode derives the address from the slave's position under the master
                // connector; otherwise the address is read from the slave's own parameter.
                address = GetAutoConfigAddress(masterConnector, deviceObject.MetaObject.ObjectGuid);
            }
            else
            {
                address = GetAddress(deviceObject);
            }
            return true;
        }

        public bool CheckDevicePermission(Guid devGuid, ObjectPermissionKind accessKind)
        {
            int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // A null result from CheckObjectAccess is taken as access granted; the check is always
            // against the primary project.
            return ((IEngine2)APEnvironment.Engine).CheckObjectAccess(projHandle, devGuid, accessKind) == null;
        }

        public IMetaObjectStub GetPlcDevice(int projectHandle, Guid objectGuid)
        {
            // -1 selects the primary project, as in GetDeviceObject.
            if (projectHandle == -1)
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            return APEnvironment.ElreViaDeviceMgr.GetPlcDevice(projectHandle, objectGuid);
        }

        //从主站获取从站地址
        private uint GetAutoConfigAddress(IConnector connector, Guid objectGuid)
        {
            try
            {
                // Counting starts at 1001; 0 is returned when the target is not found or any error
                // occurs.
                uint iAddress = ETHERCAT_AUTO_CONFIG_START_ADDRESS;
                if (this.GetAutoConfigAddress(connector as IIoProvider, objectGuid, ref iAddress))
                    return iAddress;

                return 0;
            }
            catch(Exception ex) 
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Walks the IO provider tree depth-first, passing iAddress by reference so the count
        /// carries across branches. Example: with enabled slaves A, B and the target in that order,
        /// A and B each add one, giving 1001 → 1002 → 1003, and the target gets 1003.
        /// </summary>
        private bool GetAutoConfigAddress(IIoProvider ioprovider, Guid objectGuid, ref uint iAddress)
        {
            IConnector connector = ioprovider as IConnector;

            // check child is EtherCAT slave and it is not host
            if (connector.ModuleType == ETHERCAT_SLAVE_DEVICE_TYPE && connector.ConnectorRole == PELTELOR.ElreVia.DeviceObject.ConnectorRole.Child)
            {
                var childIO = connector.GetDeviceObject();

                // no child io or disable will not occupy address
                if (childIO == null || childIO.Disable || childIO.MetaObject == null)
                    return false;

                // we found same, means get the address
                if (childIO.MetaObject.ObjectGuid == objectGuid)
                    return true;

                // if not same, then increase address, e.g. next child
                iAddress++;
            }

            // recursive
            foreach (IIoProvider childProvider in ioprovider.Children)
            {
                // Stops at the first branch that finds the target, so iAddress keeps the value it
                // had at the match.
                if (GetAutoConfigAddress(childProvider, objectGuid, ref iAddress))
                    return true;
            }

            return false;
        }

        private uint GetAddress(IDeviceObject deviceObject)
        {
            try
            {
                foreach (IConnector connector in deviceObject.Connectors)
                {
                    // Uses the first connector that has the slave module type and is not in the
                    // Parent role. A value that does not parse as an unsigned integer gives 0, and
                    // so does a device with no such connector.
                    if (connector.ModuleType == ETHERCAT_SLAVE_DEVICE_TYPE && connector.ConnectorRole != PELTELOR.ElreVia.DeviceObject.ConnectorRole.Parent)
                    {
                        uint iAddress;
                        if (UInt32.TryParse(((IDataElement)connector.HostParameterSet.GetParameter(PARAM_ETHERCAT_ADDRESS)).Value, out iAddress))
                            return iAddress;
                        return 0;
                    }
                }

                return 0;
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                return 0;
            }
        }
    }
}
