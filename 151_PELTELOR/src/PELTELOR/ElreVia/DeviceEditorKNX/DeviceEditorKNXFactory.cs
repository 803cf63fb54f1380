/*
 * Supplies the connector editor for KNX connectors. GetMatch scores 100 when the connector's
 * ModuleType equals KNX_TYPE and -1 otherwise. Create ignores its arguments and returns a new
 * KNXEditor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorKNX
{
    [TypeGuid("{52C0A688-AE06-4148-8626-0968FD3B1EF6}")]
    internal class DeviceEditorKNXFactory : IConnectorEditorFactory
    {
        #region IConnectorEditorFactory Members

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            return new KNXEditor();
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == KNXConstants.KNX_TYPE) return 100;
            return -1;
        }

        #endregion
    }
}
