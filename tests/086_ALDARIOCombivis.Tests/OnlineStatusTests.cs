using System;
using System.IO;
using System.Threading;
using ALDARIO.Combivis.Base.CommServiceStatus;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.Combivis.Base.OnlineStatus;
using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace ALDARIO.Combivis.Tests
{
    public class OnlineStatusTests
    {
        static OnlineStatusTests()
        {
            HostStart.Ensure();
        }

        [Fact]
        public void OnlineStatusMonitor_ReadsTheConfigurationOfADeviceWantedOnline_AndTheServiceStatusAsksIt()
        {
            using (var device = new DeviceSimulator())
            {
                device.Values["I1160F"] = 1234;
                device.Values["I10180"] = 77;
                device.Values["K010000"] = 5;
                IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "Online.project"), true);
                ushort reference = ALDARIOUtilities.ObjectAndDeviceTreeHelper.AddNewParameterizableDevice(project.Handle, 0, 0, "Drive", true, 1, ALDARIOCommProtocol.UDP, string.Empty, "127.0.0.1", device.Port);
                var settings = ComponentManager.Singleton.CreateInstance<IKEBChannelSettingsFactory>(new Guid("{AB6F25AE-B27B-4FC8-92BD-417057D1A346}"))
                    .CreateUDP("127.0.0.1", device.Port, 1, 500);
                ALDARIOCommScheduler.SINGLETON.OpenNewChannel(reference, settings);
                IDeviceStatusInfo status = OnlineStatusMonitor.SINGLETON.GetDeviceStatusInfo(reference);
                var online = new ManualResetEventSlim();
                status.PropertyChanged += (sender, e) => { if (status.OnlineDeviceConfigID == 1234 && status.OnlineOperatorConfigID == 77) online.Set(); };

                status.DesiredOnlineStatus = DeviceOnlineStatus.Online;

                Assert.True(online.Wait(5000));
                Assert.Equal(DeviceOnlineStatus.Online, status.CombinedStatus);
                var services = ComponentManager.Singleton.CreateInstance<ICommServiceStatusManager>(new Guid("{901DA29E-EF39-455F-9E77-3A3344F6CFE9}"));
                Assert.Equal(CommServiceSupportStatus.SupportedByDevice, services.GetCommServiceSupportStatus(reference, 21, 1));
                Assert.Equal(CommServiceSupportStatus.NotSupportedByDevice, services.GetCommServiceSupportStatus(reference, 18));
                status.DesiredOnlineStatus = DeviceOnlineStatus.Offline;
                ALDARIOCommScheduler.SINGLETON.CloseChannel(reference);
                project.Close();
            }
        }
    }
}
