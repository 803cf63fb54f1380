// Written for this build: the PROFINET IO plug-in's factory of its connector editors (the host's device editor asks it for the
// editor of each connector of a device).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>Takes the PROFINET connector of a device (module type 81) and of a controller (80).</summary>
    [TypeGuid("{CAAA2D9F-8739-4C9C-B747-F7E027C9B4DC}")]
    internal class PNIOConnectorEditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == ProfinetModuleTypes.Device || connector.ModuleType == ProfinetModuleTypes.Controller)
                return 100;
            return -1;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            if (connector.ModuleType == ProfinetModuleTypes.Device)
                return new PNIOSlaveConnectorEditor();
            if (connector.ModuleType == ProfinetModuleTypes.Controller)
                return new PNIOMasterConnectorEditor();
            return null;
        }
    }
}
