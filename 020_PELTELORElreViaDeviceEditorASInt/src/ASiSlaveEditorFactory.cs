/*
 * Supplies ASiSlaveEditor for connectors whose module type is the AS-i slave type and declines all
 * others.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.IO;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorASInterface {
	[TypeGuid("{68EA01AB-F060-4d45-86FF-A733DBBA7F7A}")]	
	public class ASiSlaveEditorFactory:IConnectorEditorFactory {
	
		#region IConnectorEditorFactory Member
		/// <summary>
		/// 100 claims slave connectors; -1 leaves other connectors to other factories.
		/// </summary>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector) {
			if (connector.ModuleType == ASiModuleType.SLAVE) {
				return 100;
			}
			return -1;
		}
		/// <summary>
		/// Returns null outside slave connectors, consistent with GetMatch.
		/// </summary>
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) {
			if (connector.ModuleType == ASiModuleType.SLAVE) {
				return new ASiSlaveEditor();
			}
			return null;
		}

		#endregion
	}
}
