/*
 * Gathers CPU usage from every logged-in, non-simulated controller that supports the resource
 * monitor. For each one it looks up a shell command for the device identification, runs it online
 * and pulls every percentage out of the output. The results go into LoggedInDeviceStatusList,
 * which GetAllLoggedInDeviceStatus replaces on each call and CpuOverloadTextStatus reads.
 * LoggedInDeviceCpu treats the first percentage as the average and the remaining ones as per-core
 * loads for alarm checks.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ResourceMonitor.ConfigData;
using PelreLin.FenlaRex.ResourceMonitor.Resources;
using PelreLin.FenlaRex.Core.Utilities.MessageLogging;

namespace PelreLin.FenlaRex.ResourceMonitor.Online
{
    internal class CpuUsageService
    {
        /// <summary>
        /// Created lazily on first access through Instance, with no locking.
        /// </summary>
        private static CpuUsageService instance_;

        public static CpuUsageService Instance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = new CpuUsageService();
                }

                return instance_;
            }
        }

        public IList<LoggedInDeviceCpu> LoggedInDeviceStatusList { get; set; }

        public void GetAllLoggedInDeviceStatus()
        {
            // The list is replaced before querying, so readers see it fill up. An exception leaves
            // whatever devices were added before it.
            LoggedInDeviceStatusList = new List<LoggedInDeviceCpu>();
            try
            {
                var controllerNodeList = APEnvironment.PSHelper.GetAllControllerNodes();
                foreach (IPSNode controllerNode in controllerNodeList)
                {
                    var currentControllerDevObj = APEnvironment.DeviceObjectHelper
                        .GetDeviceObject(controllerNode.ObjectGuid) as IDeviceObject5;

                    // All four conditions must hold. Controllers in simulation mode or with no
                    // logged-in application never appear in the list.
                    if (currentControllerDevObj != null && 
                        !currentControllerDevObj.SimulationMode && 
                        controllerNode.IsSupportResourceMonitor() && 
                        IsLoggedInController(currentControllerDevObj))
                    {
                        var cpuUsageMatches = GetCpuUsageByShellCmd(currentControllerDevObj);
                        // No matches, including an empty command or empty output, still adds the
                        // device with null usage fields.
                        var device = cpuUsageMatches != null && cpuUsageMatches.Count > 0
                            ? new LoggedInDeviceCpu
                            {
                                DeviceName = controllerNode.GetFullName(),
                                AverageCpuUsage = cpuUsageMatches[0].ToString(),
                                CpuUsageInfo = cpuUsageMatches,
                                DeviceGuid = currentControllerDevObj.MetaObject.ObjectGuid
                            }
                            : new LoggedInDeviceCpu
                            {
                                DeviceName = controllerNode.GetFullName(),
                                AverageCpuUsage = null,
                                CpuUsageInfo = null,
                                DeviceGuid = currentControllerDevObj.MetaObject.ObjectGuid
                            };
                        LoggedInDeviceStatusList.Add(device);
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message is logged; the exception does not reach the caller.
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
            }
        }
        private MatchCollection GetCpuUsageByShellCmd(IDeviceObject5 controllerDevObj)
        {
            MatchCollection matches = null;
            var shellCmd = GetCurrentControllerShellCmd(controllerDevObj);
            if (string.IsNullOrEmpty(shellCmd))
            {
                return matches;
            }

            var shellExecutor = APEnvironment.PlcShellCmdExecutorWrapper.CreateExecutor(false);
            var device = APEnvironment.OnlineManager.GetOnlineDevice(controllerDevObj.MetaObject.ObjectGuid) as IOnlineDevice22;
            shellExecutor.Connect(device);
            string cmdOutput;
            shellExecutor.Execute(shellCmd, out cmdOutput);
            if (!string.IsNullOrEmpty(cmdOutput))
            {
                // Each run of digits directly followed by % is one match; output "cpu 35% c0 20%
                // c1 50%" gives three matches, with "35%" becoming the average.
                matches = Regex.Matches(cmdOutput, @"([0-9]+%)");
            }
            return matches;
        }

        private string GetCurrentControllerShellCmd(IDeviceObject5 controllerDevObj)
        {
            var shellConfigSvc = new ShellCommandService();
            // The identification that ignores simulation is used to pick the command.
            return shellConfigSvc.GetShellCommand(controllerDevObj?.DeviceIdentificationNoSimulation);
        }

        private bool IsLoggedInController(IDeviceObject controllerDevObj)
        {
            // One logged-in application under the controller is enough to count it as logged in.
            foreach (var app in APEnvironment.PSHelper.GetAllChildren<IApplicationObject>(controllerDevObj.MetaObject.ProjectHandle, controllerDevObj.MetaObject.ObjectGuid))
            {
                var onlineApp = APEnvironment.OnlineManager.GetApplication(app.ObjectGuid);
                if (onlineApp != null && onlineApp.IsLoggedIn)
                {
                    return true;
                }
            }

            return false;
        }
    }

    internal class LoggedInDeviceCpu
    {
        public string DeviceName { get; set; }
        public MatchCollection CpuUsageInfo { get; set; }
        public string AverageCpuUsage { get; set; }
        public Guid DeviceGuid { get; set; }

        public bool IsCoreLoadExeceedAlarmValue(string alarmValue)
        {
            // Index 0 is the average, so only entries from index 1 on are checked. A single match
            // therefore never triggers the alarm.
            for (var index = 1; index<CpuUsageInfo.Count; index++)
            {
                int coreLoading;
                int alarmVal;
                // "%" is removed before parsing. A non-numeric alarmValue makes every comparison
                // fail, and the result is false.
                if (int.TryParse(CpuUsageInfo[index].ToString().Replace("%", ""), out coreLoading) &&
                    int.TryParse(alarmValue, out alarmVal) &&
                    coreLoading > alarmVal)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
