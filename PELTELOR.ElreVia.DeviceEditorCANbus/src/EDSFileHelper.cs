// Written for this build: part of the CAN bus device editor's code that was not shipped with 021 (its reader of a device's description).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// The object dictionary entries that the device description (EDS) of a device defines. The
    /// device's parameters were made from its description, one parameter per entry and sub-index: the
    /// id is the index shifted by 12 bits plus the sub-index shifted by 4 bits, and mapping entries
    /// (0x1600 and 0x1A00) carry 0x10000000 on top.
    /// </summary>
    internal class EDSFileHelper
    {
        const long MAPPING_OFFSET = 0x10000000L;

        readonly IMetaObject _metaObject;

        public EDSFileHelper(IMetaObject metaObject)
        {
            _metaObject = metaObject;
        }

        /// <summary>The indices of the object dictionary entries the description defines, in ascending order.</summary>
        public List<uint> GetObjectIndices()
        {
            var indices = new SortedSet<uint>();
            IDeviceObject device = _metaObject == null ? null : _metaObject.Object as IDeviceObject;
            if (device != null)
            {
                AddIndices(indices, device.DeviceParameterSet);
                foreach (IConnector connector in device.Connectors)
                    AddIndices(indices, connector.HostParameterSet);
            }
            return new List<uint>(indices);
        }

        static void AddIndices(SortedSet<uint> indices, IParameterSet parameterSet)
        {
            if (parameterSet == null)
                return;
            foreach (IParameter parameter in parameterSet)
            {
                long lId = parameter.Id >= MAPPING_OFFSET ? parameter.Id - MAPPING_OFFSET : parameter.Id;
                indices.Add((uint)(lId >> 12));
            }
        }
    }
}
