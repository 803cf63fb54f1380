using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Hadron.Tests
{
    public class SendConfigurationFileTests
    {
        class Download : IDownloadInfo
        {
            public Guid CodeId { get; set; }
            public Guid DataId { get; set; }
        }

        [Fact]
        public void BeforeADownloadTheServerConfigurationIsExportedAndSentToTheControllerWhichTheStandInRefuses()
        {
            HadronTests.Start();
            IProjects projects = SystemInstances.Engine.Projects;
            string name = "hadron" + Guid.NewGuid().ToString("N");
            int handle = projects.CreateProject(name + ".project", true).Handle;
            var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            Guid plc = SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new TestDevice(repository.CreateDeviceIdentification(4096, "HX-T", "1.0.0.0")), "HX-T", -1);
            Guid application = SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), new TestObject(), "App", -1);
            projects.PrimaryProject.ActiveApplication = application;
            Guid server = SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), new TestDevice(repository.CreateDeviceIdentification(100, "160E 0001", "1.0.0.0")), "IEC61850_Server", -1);
            TestExportCommand.Arguments = null;
            var online = new OnlineApplication(application, plc, null);
            var download = new Download { CodeId = Guid.NewGuid(), DataId = Guid.NewGuid() };
            var manager = (PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr;
            try
            {
                manager.AttachApplication(online);
                var refusal = Assert.Throws<OnlineManagerException>(() => online.Download(download));

                Assert.Equal($"No controller is reachable for device {plc:B}.", refusal.Message);
                Assert.Equal(name + ".cid", Path.GetFileName(TestExportCommand.Arguments[0]));
                Assert.Equal(server.ToString(), TestExportCommand.Arguments[1]);
                Assert.NotEqual(download.CodeId, online.CodeId);
            }
            finally
            {
                manager.DetachApplication(application);
                projects.PrimaryProject.Close();
            }
        }
    }

    /// <summary>Stands for the IEC 61850 editor's export command (part 170, not in the build): writes the file it is given.</summary>
    [TypeGuid("{D879BB1A-E736-4E9F-AB7B-9049CCADD9D1}")]
    public class TestExportCommand : PELTELOR.ElreVia.Core.Commands.ICommand
    {
        public static string[] Arguments;

        public Guid Category => Guid.Empty;
        public string Name => "Export IEC 61850 configuration";
        public string Description => Name;
        public string ToolTipText => Name;
        public System.Drawing.Icon SmallIcon => null;
        public System.Drawing.Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "iec61850", "export" };
        public string[] CreateBatchArguments() => new string[0];

        public void ExecuteBatch(string[] arguments)
        {
            Arguments = arguments;
            File.WriteAllText(arguments[0], "<SCL/>");
        }

        public void AddedToUI() { }
        public void RemovedFromUI() { }
    }
}
