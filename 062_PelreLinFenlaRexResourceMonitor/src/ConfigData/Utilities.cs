/*
 * Decides whether the open primary project holds any controller for which a resource-monitor shell
 * command can be found. IsExistSupportedController walks the project's controller nodes and
 * returns true at the first one IsSupportResourceMonitor accepts. That check looks up the node's
 * device object and asks a new ShellCommandService for a command matching the device
 * identification.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.ResourceMonitor.ConfigData
{
	static class Utilities
	{
        /// <summary>
        /// 專案內是否有支援 Resource Monitor 的 Controller
        /// </summary>
		public static bool IsExistSupportedController()
		{
            // With no primary project open, the result is false and no controller nodes are
            // queried.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                var controllerNodes = APEnvironment.PSHelper.GetAllControllerNodes();

                foreach (var node in controllerNodes)
                {
                    if (IsSupportResourceMonitor(node))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// [FenlaRex #4571]判斷 Controller 是否支援 Resource Monitor
        /// </summary>
        public static bool IsSupportResourceMonitor(this PELTELOR.ElreVia.Core.Objects.IPSNode controllerNode) // (this build: an extension, as CpuUsageService calls it)
        {
            // If the device object is not an IDeviceObject5, the cast yields null and the
            // null-conditional below passes null as the identification.
            var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(controllerNode.ObjectGuid) as IDeviceObject5;

            var shellCommandService = new ShellCommandService();
            var ResMonitorShellCommand = shellCommandService.GetShellCommand(deviceObject?.DeviceIdentificationNoSimulation);

            // A null or empty command counts as unsupported.
            return  !(string.IsNullOrEmpty(ResMonitorShellCommand));
        }
    }
}
