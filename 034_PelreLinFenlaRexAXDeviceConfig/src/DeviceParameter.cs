/*
 * Holds one device parameter as located in an editor tree: the owning device object, connector id,
 * parameter id, component path and the selected data element, all set only by the constructor.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class DeviceParameter : IDeviceParameter
    {
        public DeviceParameter(IDeviceObject devObj, int connectorId, long paramId, string[] componentPath, IDataElement dataElem)
        {
            this.DeviceObject = devObj;
            this.ConnectorId = connectorId;
            this.ParameterId = paramId;
            this.ComponentPath = componentPath;
            this.DataElement = dataElem;
        }

        public int ConnectorId { get; private set; }

        public IDataElement DataElement { get; private set; }

        public IDeviceObject DeviceObject { get; private set; }

        public string[] ComponentPath { get; private set; }

        public long ParameterId { get; private set; }
    }
}
