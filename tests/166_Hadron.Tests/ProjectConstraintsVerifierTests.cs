using System;
using System.Linq;
using CodeBase.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Hadron.Tests
{
    public class ProjectConstraintsVerifierTests
    {
        /// <summary>A device of the categories given (rack 47000, Nexto rack family 47001 in this build's layout).</summary>
        class CategorizedDevice : TestDevice, IDeviceObject, IDeviceInfo
        {
            public CategorizedDevice(string id, params int[] categories)
                : base(ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(4096, id, "1.0.0.0"))
            {
                Categories = categories;
            }

            IDeviceInfo IDeviceObject.DeviceInfo => this;
            public string Name => DeviceIdentification.Id;
            public string Description => Name;
            public string Vendor => string.Empty;
            public string OrderNumber => string.Empty;
            public int[] Categories { get; }
            public string[] Families => new string[0];
            public string Custom => string.Empty;
        }

        /// <summary>Compiles the application of a Hadron controller with the devices below it; the errors of its project.</summary>
        static string[] CompileErrors(params IDeviceObject[] devices)
        {
            IProjects projects = SystemInstances.Engine.Projects;
            int handle = projects.CreateProject("hadron" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var hxt = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(4096, "HX-T", "1.0.0.0");
            Guid plc = SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new TestDevice(hxt), "HX-T", -1);
            foreach (var device in devices)
                SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), device, device.DeviceIdentification.Id + Guid.NewGuid().ToString("N"), -1);
            Guid application = SystemInstances.ObjectMgr.AddObject(handle, plc, Guid.NewGuid(), new TestObject(), "Application", -1);
            projects.PrimaryProject.ActiveApplication = application;
            CompilationMessageStore.ClearMessages();
            try { SystemInstances.LanguageModelMgr.Compile(application); }
            finally { projects.PrimaryProject.Close(); }
            return CompilationMessageStore.GetMessages().Where(m => m.ProjectHandle == handle && m.Severity == Severity.Error).Select(m => m.Text).ToArray();
        }

        [Fact]
        public void BeforeCompileMoreNextoRacksThanTheLimitAreAnErrorAndTheLimitItselfIsNot()
        {
            HadronTests.Start();
            Func<int, IDeviceObject[]> racks = n => Enumerable.Range(0, n).Select(_ => (IDeviceObject)new CategorizedDevice("RACK", 47000, 47001)).ToArray();

            Assert.DoesNotContain(CompileErrors(racks(15)), t => t.Contains("racks"));
            Assert.Contains("The project has more racks than the 15 allowed.", CompileErrors(racks(16)));
            // Racks of another family do not count.
            Assert.DoesNotContain(CompileErrors(racks(15).Append(new CategorizedDevice("RACK", 47000)).ToArray()), t => t.Contains("racks"));
        }

        [Fact]
        public void WithoutALicenceKeyTheDnp3ClientIsRefusedAtCompile()
        {
            HadronTests.Start();
            var client = new CategorizedDevice("1026 8002");

            Assert.Contains("The DNP3 client is not available in this edition.", CompileErrors(client));
        }
    }
}
