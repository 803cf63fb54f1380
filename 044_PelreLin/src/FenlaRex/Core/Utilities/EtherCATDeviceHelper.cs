/*
 * Sorts EtherCAT devices into kinds using their device type code and a physics string of 'K' and
 * 'Y' characters read through the ESI parser. It finds the master connector above a device and
 * computes a device's auto address by counting enabled couplers in a depth-first walk from that
 * master. It also merges offline and runtime status into nullable enable and working results. Type
 * code 64 identifies the master and 65 the couplers and slaves, as device identification types and
 * as connector module types. GetDevicePhysics supplies the string that the classifiers test.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    [TypeGuid("{136F64C9-C13E-4FB3-A1D2-0870ED28DEF8}")]
    public partial class EtherCATDeviceHelper : IEtherCATDeviceHelper, IECATSlaveConnectorHelper, IUtility
    {
        /// <summary>
        /// Created once when the type is initialised, and Instance hands out this same object on
        /// every access.
        /// </summary>
        private static readonly EtherCATDeviceHelper _instance = new EtherCATDeviceHelper();
        internal static EtherCATDeviceHelper Instance => _instance;

        /// <summary>
        /// Compared with DeviceIdentification.Type in the classifiers and with connector ModuleType
        /// in FindIoProvider.
        /// </summary>
        private const int COUPLER_TYPE = 65;

        /// <summary>
        /// The number count of junction slave ports.
        /// </summary>
        private const int JUNCTION_PORT_COUNT = 2;

        /// <summary>
        /// A connector counts as a port when its host parameter set holds this id, which is one
        /// higher than the PORT_PARAMETER that FieldbusHelper uses.
        /// </summary>
        private const int PORT_PARAMETER_ID = 0x40110011;

        #region  Input:device of type: 1. E-Bus coupler 2. MII coupler 3. E-Bus slave 4. E-Bus to MII slave 5. MII slave 6. RTU coupler 7. RTU slave 8. Firmata junction. 
        /// <summary>
        /// Check whether the device is an E-Bus coupler via its physics string.
        /// </summary>
        public bool IsEBusCoupler(IPSNode psNode, string devPhysics)
        {
            if (psNode == null)
            {
                return false;
            }

            if (devPhysics == null)
            {
                return false;
            }
            var devAux = APEnvironment.DeviceObjectHelper.GetDeviceObject(psNode);

            if (devAux == null || devAux.DeviceIdentification.Type != COUPLER_TYPE)
            {
                return false;
            }
            // Counts only uppercase 'Y', while the prefix test below ignores case. For example,
            // "yK" passes the prefix test but has a yLength of 0, so it returns false. "YK" has
            // one 'K' and one 'Y' and can qualify, and "YKK" fails because it has two 'K's.
            var yLength = devPhysics.Count(p => p == 'Y');
            if (devPhysics.ToUpperInvariant().StartsWith("Y", StringComparison.InvariantCulture))
            {
                if (devPhysics.Count(p => p == 'K') == 1 && yLength >= 1)
                {
                    // A device that otherwise matches is rejected as soon as one of its connectors
                    // carries the port parameter.
                    return !IsExistChildPortNode(psNode);
                }
            }
            return false;
        }

        public bool IsEBusSlave(IPSNode psNode, string devPhysics)
        {
            if (psNode == null)
            {
                return false;
            }

            if (devPhysics == null)
            {
                return false;
            }
            var devAux = APEnvironment.DeviceObjectHelper.GetDeviceObject(psNode);

            if (devAux == null || devAux.DeviceIdentification.Type != COUPLER_TYPE)
            {
                return false;
            }

            // The comparison is exact and case-sensitive, and it applies only after the device
            // type has matched 65.
            return (devPhysics == "KK");
        }

        public bool IsEBusToMIISlave(IPSNode psNode, string devPhysics)
        {
            if (psNode == null)
            {
                return false;
            }

            if (devPhysics == null)
            {
                return false;
            }

            var devAux = APEnvironment.DeviceObjectHelper.GetDeviceObject(psNode);

            if (devAux == null || devAux.DeviceIdentification.Type != COUPLER_TYPE)
            {
                return false;
            }
            // Order matters here: "KY" matches, while "YK" does not.
            return (devPhysics == "KY");
        }

        public bool IsRtuCoupler(IPSNode psNode, string devPhysics)
        {
            var devAux = APEnvironment.DeviceObjectHelper.GetDeviceObject(psNode);

            if (devAux == null || devPhysics == null)
            {
                return false;
            }

            // The first connector named "Module" decides the result, which needs the physics "YY"
            // and type 65. A device with no such connector is never an RTU coupler.
            foreach (IConnector con in devAux.Connectors)
            {
                if (con.VisibleInterfaceName == "Module")
                {
                    return (devPhysics == "YY")
                        && devAux.DeviceIdentification.Type == COUPLER_TYPE;
                }
            }
            return false;
        }

        public bool IsRtuSlave(IPSNode psNode, string devPhysics)
        {
            // The devPhysics argument is passed on unchanged to the parent test, where it must
            // equal "YY". A node with no parent gives false.
            return psNode?.ParentNode != null
                    && IsRtuCoupler(psNode.ParentNode, devPhysics);
        }
        // If more than 2 characters, it is considered as junction.
        public bool IsJunctionDevice(IPSNode psNode, string devPhysics)
        {
            // The node is ignored and only length counts: "KKK" (3) is a junction, while "KY" (2),
            // the empty string and null are not.
            return devPhysics != null && devPhysics.Length > JUNCTION_PORT_COUNT;
        }

        /// <summary>
        /// Check whether the device has connectors carrying a port parameter
        /// </summary>
        private bool IsExistChildPortNode(IPSNode psNode)
        {
            var devAux = APEnvironment.DeviceObjectHelper.GetDeviceObject(psNode);
            if (devAux == null)
            {
                return false;
            }
            // Connectors are checked in declaration order, and the search stops at the first one
            // carrying the port parameter.
            foreach (IConnector childCon in devAux.Connectors)
            {
                // Find ports by the port identification.
                if (childCon.HostParameterSet.GetParameter(PORT_PARAMETER_ID) != null)
                {
                    return true;
                }
            }
            return false;
        }



        public string GetDevicePhysics(IPSNode psNode)
        {
            if (psNode == null)
            {
                return String.Empty;
            }
            var devAux = APEnvironment.DeviceObjectHelper.GetDeviceObject(psNode);
            // Open loads the device into the shared parser, so it must come before Physics is
            // read. An empty result makes every classifier above return false.
            APEnvironment.ESIParser.Open(devAux);
            return APEnvironment.ESIParser.Physics ?? String.Empty;
        }

        #endregion  Device of type: 1. E-Bus coupler 2. MII coupler 3. E-Bus slave 4. E-Bus to MII slave 5. MII slave 6. RTU coupler 7. RTU slave 8. Firmata junction.

        public IConnector GetConnectorECATMaster(IConnector connector)
        {
            if (connector == null)
                return null;

            // The walk starts at the connector's parent, not at the connector itself, and climbs
            // until it finds the nearest connector with module type 64 or reaches the root.
            var parent = (connector as IIoProvider).Parent;
            while (parent != null)
            {
                if (parent is IConnector && (parent as IConnector).ModuleType == 64)
                    return parent as IConnector;

                parent = parent.Parent;
            }

            return null;
        }

        /// <summary>
        /// Try to get ECAT master connector by project handle & guid
        /// </summary>
        /// <param name="guidObject">guidObject</param>
        /// <param name="nProjectHandle">nProjectHandle</param>
        /// <returns>ECAT master connector</returns>
        public IConnector GetConnectorMaster(Guid guidObject, int nProjectHandle)
        {
            // Any exception while resolving the master is turned into a null result.
            try
            {
                IMetaObject metaECATMaster = GetMaster(nProjectHandle, guidObject);
                if (metaECATMaster == null)
                {
                    return null;
                }

                IDeviceObject device = metaECATMaster.Object as IDeviceObject;

                if (device != null)
                {
                    // The master device's first connector of module type 64 is preferred.
                    IConnector connectorMaster = GetMasterConnector(device);

                    if (connectorMaster != null)
                    {
                        return connectorMaster;
                    }
                }

                // Get connector by "metaECATMaster"
                IExplicitConnector extConnector = metaECATMaster.Object as IExplicitConnector;
                // This fallback is reached when the object is not a device or has no type 64
                // connector, and it accepts the object itself if it is such a connector.
                if (extConnector != null && extConnector.ModuleType == 64)
                {
                    return extConnector;
                }

                return null;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        private IConnector GetMasterConnector(IDeviceObject deviceObject)
        {
            // Returns the first connector of module type 64 in declaration order, or null.
            foreach (IConnector connector in deviceObject.Connectors)
            {
                if (connector.ModuleType == 64)
                {
                    return connector;
                }
            }
            return null;
        }


        /// <summary>
        /// Calculae auto address in corresponding configuration 
        /// </summary>
        public int CalculateAutoAddress(Guid guidObject, int nProjectHandle)
        {
            // This read only serves as an existence check. A missing object, a missing master or a
            // target that is never reached all yield 0, so 0 is also the address of the first
            // coupler.
            var metaDev = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject);

            if (metaDev == null)
            {
                return 0;
            }
            var connectorMaster = GetConnectorMaster(guidObject, nProjectHandle);
            if (connectorMaster != null)
            {
                int lAddress = 0;
                // For example, if the master has coupler children A, B and C and the target is C,
                // then A and B raise lAddress to 2 and C matches, giving 2.
                if (FindIoProvider(connectorMaster as IIoProvider, guidObject, ref lAddress))
                {
                    return lAddress;
                }
            }

            return 0;
        }

        private bool FindIoProvider(IIoProvider ioProvider, Guid objectGuid, ref int iAddress)
        {
            var connector = ioProvider as IConnector;
            // Only child-role connectors of coupler type take part in the numbering, and other
            // providers are simply searched through.
            if (connector.ModuleType == COUPLER_TYPE
                    && connector.ConnectorRole == ConnectorRole.Child)
            {
                IDeviceObject device = connector.GetDeviceObject();
                IMetaObject meta = ioProvider.GetMetaObject();
                // Returning false here comes before the child loop below, so the whole subtree of
                // a disabled or excluded coupler is skipped and adds nothing to the count. A
                // disabled target is never found.
                if (device == null || device.Disable || meta == null || IsExcludedFromBuild(meta))
                {
                    return false;
                }
                // The match is tested before the increment, so the target's own position is not
                // counted.
                if (meta.ObjectGuid == objectGuid)
                {
                    return true;
                }
                iAddress++;
            }

            foreach (IIoProvider child in ioProvider.Children)
            {
                if (FindIoProvider(child, objectGuid, ref iAddress))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified IMetaObject is excluded from build.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        private bool IsExcludedFromBuild(IMetaObject metaObject)
        {
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }


        /// <summary>
        /// Get ECAT master metadata object by project handle and object guid
        /// </summary>
        private IMetaObject GetMaster(int nProjectHandle, Guid ObjectGuid)
        {
            // Climbs from the object through ParentObjectGuid until it reaches a device of type
            // 64. The object itself is returned if it is the master. Null results from an empty or
            // unknown GUID, or from reaching a parent GUID of Guid.Empty.
            if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                var objectGuid = ObjectGuid;
                do
                {
                    var metaECATMaster = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
                    var deviceObject = metaECATMaster.Object as IDeviceObject;
                    if (deviceObject != null && deviceObject.DeviceIdentification.Type == 64)
                    {
                        return metaECATMaster;
                    }
                    else
                    {
                        objectGuid = metaECATMaster.ParentObjectGuid;
                    }

                } while (objectGuid != Guid.Empty);
            }
            return null;
        }



        /// <summary>
        /// Check Device Enable/Disable status:  First check offline, then check runtime status of the object
        /// </summary>
        public bool? CheckDeviceEnableStatus(int projectHandle, Guid objectGuid)
        {
            // A negative handle is replaced by the primary project's handle when one exists.
            // Otherwise the negative value is used as given.
            if (projectHandle < 0 && APEnvironment.Engine?.Projects?.PrimaryProject != null)
            {
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            var metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            if (metaObj == null)
            {
                return null;
            }

            var isEnable = DeviceStatusOfflineCheck(metaObj, projectHandle);

            // The runtime result replaces only an offline true; an offline false or null is
            // returned as it is.
            if (isEnable.HasValue && isEnable.Value)
            {
                // offline enable check pass, then check runtime status if there is
                isEnable = CheckRunTimeEnableStatus(metaObj.ProjectHandle, metaObj.ObjectGuid);
            }

            return isEnable;
        }

        public bool? CheckDeviceWorkingStatus(int projectHandle, Guid objectGuid)
        {
            if (projectHandle < 0 && APEnvironment.Engine?.Projects?.PrimaryProject != null)
            {
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
            var metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            if (metaObj == null)
            {
                return null;
            }

            var isEnable = DeviceStatusOfflineCheck(metaObj, projectHandle);

            // Same sequence as the enable check, but an offline true is refined by the runtime
            // working state.
            if (isEnable.HasValue && isEnable.Value)
            {
                // offline enable check pass, then check runtime status if there is
                isEnable = CheckRunTimeWorkingStatus(metaObj.ProjectHandle, metaObj.ObjectGuid);
            }

            return isEnable;
        }

        /// <summary>
        /// Check runtime enable status, according the input hardware device guid
        /// </summary>
        private static bool CheckRunTimeEnableStatus(int projectHandle, Guid objectGuid)
        {
            var rtInfos = APEnvironment.DeviceController.GetDeviceInfo(projectHandle, objectGuid);
            var enable = true;
            var bdeviceCalsh = false;
            // Entries without an available status are ignored. If any entry has bit 0x2, each such
            // entry must also have 0x4, and the 0x1 pass below is skipped.
            foreach (var p in rtInfos)
            {
                if (p.StatusAvailable && ((int)p.Status & 0x2) != 0)
                {
                    bdeviceCalsh = true;
                    if (((int)p.Status & 0x4) != 0x4)//CDVS-21968
                        enable = false;
                }
            }
            if (!bdeviceCalsh)
            {
                // For example, statuses {0x1, 0x0} give false here because the second lacks 0x1,
                // and statuses {0x3} give false above because they lack 0x4. No entries at all
                // gives true.
                foreach (var p in rtInfos)
                {
                    if (p.StatusAvailable && ((int)p.Status & 0x1) != 0x1)//CDVS-21968
                        enable = false;
                }
            }
            return enable;
        }

        /// <summary>
        /// Check runtime working status (start up, operational)
        /// </summary>
        private static bool CheckRunTimeWorkingStatus(int projectHandle, Guid objectGuid)
        {
            var rtInfos = APEnvironment.DeviceController.GetDeviceInfo(projectHandle, objectGuid);
            // A single available entry in running status is enough, and an empty list yields
            // false.
            foreach (var p in rtInfos)
            {
                if (p.StatusAvailable && IsRunningStatus((ModuleStatus)p.Status))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check whether is node(Drive) in running status according by node module status
        /// </summary>
        private static bool IsRunningStatus(ModuleStatus moduleStatus)
        {
            // Bits 0x01, 0x10, 0x20, 0x40 and 0x80 must all be set, and 0x100 and 0x200 must both
            // be clear. For example, 0xF1 gives true, while 0x1F1 and 0xF0 give false.
            return ((int)moduleStatus & 0xF1) == 0xF1
                && ((int)moduleStatus & 0x100) != 0x100
                && ((int)moduleStatus & 0x200) != 0x200;
        }
    }
}
