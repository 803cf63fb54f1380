/*
 * Device editor factory that returns a new RightSettingsEditor, scoring a device 200 when it runs
 * in simulation mode or is a controller and -1 otherwise.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings
{
    [TypeGuid("{8FFC2B35-DCBA-4E64-BFD7-3A2DB72FB573}")]
    internal class RightSettingsEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new RightSettingsEditor();
        }
        /// <summary>
        /// Simulation mode is checked before the controller test, so a simulated device scores 200
        /// even when it is not a controller.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject)
        {
            var simulated = deviceObject as IDeviceObject4;
            var simulationMode = simulated.SimulationMode;
            if (simulationMode)
            {
                return 200;
            }         
            if (!AxDeviceConfigHelper.IsController(deviceObject))
            {
                return -1;
            }
            return 200;
        }
    }
}
