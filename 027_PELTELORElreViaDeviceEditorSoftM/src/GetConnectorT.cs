/*
 * Callback type returning a connector, with a flag requesting write access.
 */
using DO = PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    public delegate DO.IConnector GetConnectorT(bool bWrite);
}
