using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.ResourceMonitor.Online;
using Xunit;

namespace PelreLin.FenlaRex.ResourceMonitor.Tests
{
    /// <summary>Job: the status-bar field with the CPU load of the logged-in controller; a double-click opens the resource monitor.</summary>
    public class CpuOverloadTests
    {
        static readonly Guid GUID_STATUS = new Guid("{BAB6A735-9455-4BF4-B5BA-BD88CDAD4E5D}");

        [Fact]
        public void StatusField_ShowsTheLoadOfTheLoggedInController_RedWhenACoreExceedsTheAlarm()
        {
            Project project = Host.NewProject();
            var application = project.Application("App");
            var status = (CpuOverloadTextStatus)ComponentManager.Singleton.CreateInstance<ITextStatusField>(GUID_STATUS);

            CpuUsageService.Instance.GetAllLoggedInDeviceStatus();
            Assert.False(status.Visible);

            // The controller answers the resource monitor's shell command: the average load, then one load per core.
            var controller = new Controller { Answers = { ["resmon"] = "CPU load: 35%\ncore 0: 20%\ncore 1: 90%" } };
            var onlineManager = (PELTELOR.ElreVia.StandIn.OnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
            onlineManager.AttachOnlineDevice(project.Controller, controller);
            onlineManager.AttachApplication(new OnlineApplication(application.ApplicationGuid, project.Controller, controller));
            CpuUsageService.Instance.GetAllLoggedInDeviceStatus();

            Assert.True(status.Visible);
            Assert.Equal("PLC: 35%", status.ToolTipText.Trim());
            Assert.Equal(Color.Red, status.BackColor);
            Assert.Equal(new Guid("{1322EA61-EAD2-4E72-A733-60341BF42964}"), TypeGuidAttribute.FromType(status.DoubleClickCommand.GetType()).Guid);
        }

        [Fact]
        public void StatusField_AsksTheControllersAgainAMinuteAfterTheLastPoll()
        {
            Project project = Host.NewProject();
            var application = project.Application("App");
            var status = (CpuOverloadTextStatus)ComponentManager.Singleton.CreateInstance<ITextStatusField>(GUID_STATUS);
            CpuUsageService.Instance.GetAllLoggedInDeviceStatus();

            var controller = new Controller { Answers = { ["resmon"] = "CPU load: 35%\ncore 0: 20%" } };
            var onlineManager = (PELTELOR.ElreVia.StandIn.OnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
            onlineManager.AttachOnlineDevice(project.Controller, controller);
            onlineManager.AttachApplication(new OnlineApplication(application.ApplicationGuid, project.Controller, controller));
            // The last poll was a minute ago.
            typeof(CpuOverloadTextStatus).GetField("_time", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(status, DateTime.Now.AddMinutes(-1));

            Assert.True(status.Visible);
        }
    }
}
