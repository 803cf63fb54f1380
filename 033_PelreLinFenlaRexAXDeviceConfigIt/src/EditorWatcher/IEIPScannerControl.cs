/*
 * Declares a scanner control whose Save takes the connector to modify.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.EditorWatcher
{
    public interface IEIPScannerControl
    {
        void Save(IConnector connectorToModify);
    }
}
