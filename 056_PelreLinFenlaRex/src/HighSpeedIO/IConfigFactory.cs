/*
 * Declares a factory that builds a high-speed IO configuration from a device and editor, and
 * digital IO configurations from an editor or a Guid.
 */
#region

using System;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PelreLin.FenlaRex.HighSpeedIO
{
	interface IConfigFactory
	{
		IHighSpeedIOConfig CreateHighSpeedIOConfig(IDeviceObject devObj, IConnectorEditor editor);
		IDigitalIOConfig CreateDigitalIOConfig(IConnectorEditor editor, IHighSpeedIOConfig hsioCfg);
		IDigitalIOConfig CreateDigitalIOConfig(Guid dioGuid, IHighSpeedIOConfig hsioCfg);
	}
}
