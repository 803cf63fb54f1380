/*
 * Extends the connector editor with an initialization step that receives the device object and its
 * match information.
 */
#region

using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PelreLin.FenlaRex.HighSpeedIO.View
{
	interface IDiaCustomizedEditor : IConnectorEditor
	{
		void Initialize(IDeviceObject deviceObj, IDeviceMatchInfo matchInfo);
	}
}
