/*
 * Supplies ASiMasterEditor for connectors whose module type is the AS-i master type and declines
 * every other connector.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.IO;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorASInterface {
	[TypeGuid("{357ED4F9-BC16-4e75-8AE0-A8F62F128F3A}")]	
	public class ASiMasterEditorFactory:IConnectorEditorFactory {
	
		#region IConnectorEditorFactory Member
		/// <summary>
		/// Score 100 claims master connectors; -1 declines the rest.
		/// </summary>
		public int GetMatch(IDeviceObject deviceObject, IConnector connector) {
			if (connector.ModuleType == ASiModuleType.MASTER) {
				return 100;
			}
			return -1;
		}
		/// <summary>
		/// Returns null for non-master connectors, matching the -1 given by GetMatch.
		/// </summary>
		public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter) {
			if (connector.ModuleType == ASiModuleType.MASTER) {
				return new ASiMasterEditor();
			}
			return null;
		}

		#endregion
	}
}
