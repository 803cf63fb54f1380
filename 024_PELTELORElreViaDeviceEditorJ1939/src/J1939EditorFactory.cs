using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorJ1939;
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [TypeGuid("{585CEBC8-8E34-4987-810F-04A2A9A996D5}")]
    public class J1939EditorFactory : IConnectorEditorFactory
    {
        /// <summary>
        /// Claims both manager and device connectors with a high score so this factory is chosen
        /// over more generic ones. It returns -1 for every other connector.
        /// </summary>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == J1939Constants.MANAGER_TYPE || connector.ModuleType == J1939Constants.DEVICE_TYPE)
                return 1000;
            else
                return -1;
        }
        /// <param name="connector">
        /// The connector for which an editor shall be created.<para />
        /// <see cref="IConnector.ModuleType"/> indicates the type of device.</param>
        /// <param name="paramFilter">
        ///   A delegate of type <see cref="HideParameterDelegate"/> to check whether a property shall be displayed</param>
        /// <returns>An instance of <see cref="J1939ManagerConnectorEditor"/> or <see cref="J1939DeviceConnectorEditor"/>, or null for other connectors</returns>
        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // The module type chooses the editor, and it must stay consistent with GetMatch so
            // that no matched connector ever gets null.
            if (connector.ModuleType == J1939Constants.MANAGER_TYPE)
            {
                return new J1939ManagerConnectorEditor();
            }
            else if (connector.ModuleType == J1939Constants.DEVICE_TYPE)
            {
                return new J1939DeviceConnectorEditor();
            }
            else
            {
                return null;
            }
        }
    }
}
