// Written for this build: part of the PROFIBUS device editor's code that was not shipped with 092 (helpers over the DP slaves of a project).
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>Helpers over the DP slaves of a project; made with the buffer of GSD files they would read (the one helper called here reads none).</summary>
    internal class ProfibusUtil
    {
        /// <summary>The lowest station address of a DP slave (0 is kept for a master).</summary>
        internal const int FIRST_SLAVE_ADDRESS = 1;
        /// <summary>The highest station address a slave can have on the bus (126 is the address of a slave not yet set).</summary>
        internal const int LAST_SLAVE_ADDRESS = 125;

        readonly GsdFileBuffer _gsdFileBuffer;

        public ProfibusUtil(GsdFileBuffer gsdFileBuffer)
        {
            _gsdFileBuffer = gsdFileBuffer;
        }

        /// <summary>
        /// The lowest station address (1..125) that no other DP slave below the same master has (their slave connector's
        /// StationAddress); 0 when the device is below no master or every address is taken.
        /// </summary>
        public byte GetUnusedNodeId(IDeviceObject device)
        {
            IMetaObject metaObject = device == null ? null : device.MetaObject;
            if (metaObject == null || metaObject.ParentObjectGuid == Guid.Empty)
                return 0;
            IMetaObject master = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
            HashSet<int> used = new HashSet<int>();
            foreach (Guid sibling in master.SubObjectGuids)
            {
                if (sibling == metaObject.ObjectGuid)
                    continue;
                IDeviceObject slave = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, sibling).Object as IDeviceObject;
                int nAddress = slave == null ? -1 : StationAddress(slave);
                if (nAddress >= 0)
                    used.Add(nAddress);
            }
            for (int nAddress = FIRST_SLAVE_ADDRESS; nAddress <= LAST_SLAVE_ADDRESS; nAddress++)
            {
                if (!used.Contains(nAddress))
                    return (byte)nAddress;
            }
            return 0;
        }

        /// <summary>The station address of a DP slave (its slave connector's StationAddress); -1 for a device that is no DP slave or has none.</summary>
        static int StationAddress(IDeviceObject device)
        {
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ModuleType != ModuleTypeIds.DpSlave || connector.HostParameterSet == null)
                    continue;
                IParameter parameter = connector.HostParameterSet.GetParameter(SlaveParams.StationAddress.Id);
                int nAddress;
                if (parameter != null && int.TryParse(parameter.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out nAddress))
                    return nAddress;
            }
            return -1;
        }
    }
}
