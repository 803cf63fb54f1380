/*
 * Supplies a status-bar field that flags when a logged-in controller's CPU load passes its alarm
 * threshold. Reading Visible does all the work: it refreshes CpuUsageService's device list at most
 * once a second and copies that list into LoggedInDeviceList. It then rebuilds the tooltip with
 * one line per device and sets BackColor to red or green. ToolTipText, LoggedInDeviceList and
 * BackColor are set only inside the Visible getter. Double-clicking hands out a new
 * ResourceMonitorCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.ResourceMonitor.ConfigData;
using PelreLin.FenlaRex.ResourceMonitor.Online;
using PelreLin.FenlaRex.ResourceMonitor.Resources;
using PelreLin.FenlaRex.Core.Utilities.MessageLogging;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    [TypeGuid("{BAB6A735-9455-4BF4-B5BA-BD88CDAD4E5D}")]
    internal class CpuOverloadTextStatus : ITextStatusField
    {
        private const int TEXT_STATUS_WIDTH = 80;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first read of Visible always queries the
        /// controllers.
        /// </summary>
        private DateTime _time;

        public string ToolTipText { get; set; }
        public IList<LoggedInDeviceCpu> LoggedInDeviceList { get; set; }
        public string Text
        {
            get { return Resource.CPU_USAGE_BAR_TEXT; }
        }

        public Color ForeColor
        {
            get
            {
                return Color.Black;
            }
        }

        /// <summary>
        /// Set by IsExeceedAlarmValue: red when any device is over its alarm value, green
        /// otherwise.
        /// </summary>
        public Color BackColor { get; set; }

        public int Width
        {
            get
            {
                return TEXT_STATUS_WIDTH;
            }
        }

        public bool Visible
        {
            get
            {
                // No project or no supported controller hides the field without touching the
                // service.
                if (APEnvironment.Engine.Projects.PrimaryProject == null || !ConfigData.Utilities.IsExistSupportedController() /* (this build: Utilities alone names the namespace PelreLin.FenlaRex.Utilities) */)
                {
                    return false;
                }

                // Controllers are queried again when at least a second has passed. Other polls
                // reuse the service's last list.
                if ((DateTime.Now - _time).TotalSeconds >= 1)
                {
                    _time = DateTime.Now;
                    CpuUsageService.Instance.GetAllLoggedInDeviceStatus();
                }

                ToolTipText = string.Empty;
                LoggedInDeviceList = CpuUsageService.Instance.LoggedInDeviceStatusList;
                if (LoggedInDeviceList != null && LoggedInDeviceList.Any())
                {
                    ToolTipText = GetBarTooltip();
                    IsExeceedAlarmValue();
                    return true;
                }

                // An empty or null list hides the field and leaves BackColor and
                // LoggedInDeviceList from the last check.
                return false;
            }
        }

        private string GetBarTooltip()
        {
            var cpuUsageInfo = new StringBuilder();
            foreach (var device in LoggedInDeviceList)
            {
                // A device with no percentage found in its shell output has a null AverageCpuUsage
                // and shows "None".
                cpuUsageInfo.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1}",
                    device.DeviceName, device.AverageCpuUsage ?? "None"));
            }

            return cpuUsageInfo.ToString();
        }

        private void IsExeceedAlarmValue()
        {
            foreach (var device in LoggedInDeviceList)
            {
                // Default threshold used when AlarmValueDic has no entry for this device's Guid.
                // It is parsed as an integer and compared with each core percentage.
                var alarmValue = "80";
                if (ProjectControllerOptionsHelper.AlarmValueDic.ContainsKey(device.DeviceGuid))
                {
                    alarmValue = ProjectControllerOptionsHelper.AlarmValueDic[device.DeviceGuid];
                }
                // Devices without parsed usage are skipped. The first device over its limit turns
                // the field red and ends the scan; for example, matches "40%", "30%", "91%" with
                // alarm "80" give red.
                if (device.CpuUsageInfo != null && device.IsCoreLoadExeceedAlarmValue(alarmValue))
                {
                    BackColor = Color.Red;
                    return;
                }
            }

            BackColor = Color.Green;
        }

        public ICommand DoubleClickCommand
        {
            get { return new ResourceMonitorCommand(); }
        }
    }
}
