/*
 * Extends editor configuration data with lookups keyed by a parent device and subcategory: device
 * identification, help URLs and target device. It also finds validation targets from a device
 * object or a device identification. Each lookup returns a bool and passes its result out.
 */
#region

using System.Collections.Generic;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Interface.Validator;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

#endregion

namespace PelreLin.FenlaRex.HighSpeedIO
{
	interface IHsioEditorConfigData : IEditorConfigData
	{
		bool GetDeviceIdentification(IDeviceObject parentDevObj, string subcategory, out IDeviceIdentification id);
		bool GetOnlineHelpUrls(IDeviceObject parentDevObj, string subcategory, 
			out IEnumerable<string> urls);
		bool GetTargetDevice(IDeviceObject parentDevObj, string subCategory, out ITargetDevice targetDevice);
		bool GetValidationTargets(IDeviceObject devObj, object context, out IList<IValidationTarget> validationTargets);
		bool GetValidationTargets(IDeviceIdentification devId, object context, out IList<IValidationTarget> validationTargets);
	}
}
