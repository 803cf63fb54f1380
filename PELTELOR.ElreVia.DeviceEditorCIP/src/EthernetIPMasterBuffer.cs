// Written for this build: part of the EtherNet/IP (CIP) device editor's code that was not shipped with 022 (the EtherNet/IP adapters below the scanners of a project).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// The EtherNet/IP adapters of a project (devices with a connector of module type 101, by which an adapter plugs into
    /// a scanner), as the project holds them when the buffer is made.
    /// </summary>
    internal class EthernetIPMasterBuffer
    {
        /// <summary>The module type of the connector of an EtherNet/IP adapter (the FDT integration's bus type 101).</summary>
        internal const int MODULETYPE_ETHERNETIP_ADAPTER = 101;

        readonly List<Guid> _deviceGuids = new List<Guid>();

        public EthernetIPMasterBuffer(int nProjectHandle)
        {
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (stub.ObjectType == null || !typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    continue;
                IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
                if (device != null && IsAdapter(device))
                    _deviceGuids.Add(objectGuid);
            }
        }

        /// <summary>The object guids of the adapters.</summary>
        public IList<Guid> DeviceGuids
        {
            get { return _deviceGuids; }
        }

        static bool IsAdapter(IDeviceObject device)
        {
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ModuleType == MODULETYPE_ETHERNETIP_ADAPTER)
                    return true;
            }
            return false;
        }
    }
}
