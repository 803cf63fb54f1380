using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace TestDriverDevices.Tests
{
    /// <summary>
    /// The running program for the tests: the host with a primary project, and a device repository (part 176) reading a
    /// folder of this run that holds the descriptions of a device "TD-1" (type 4096, versions 1.0.0.0 and 2.0.0.0).
    /// </summary>
    static class Host
    {
        internal const string DRIVER = "TestManager.Devices";

        static readonly Lazy<int> s_project = new Lazy<int>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            string folder = Path.Combine(Path.GetTempPath(), "devrepo247-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { Directory.Delete(folder, true); } catch (IOException) { } };
            var entry = new ArrayList { "Test Repository", new Uri(folder).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey("{A7749CBB-5959-468e-90E4-DA809585CDE3}")["DeviceRepositories"] = new ArrayList { entry };
            Install(folder, 4096, "TD-1", "1.0.0.0");
            Install(folder, 4096, "TD-1", "2.0.0.0");
            return SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true).Handle;
        });

        static void Install(string folder, int nType, string id, string version)
        {
            string xml = $@"<DeviceDescription>
  <Strings namespace=""s""><Language lang=""en""><String identifier=""name"">{id}</String></Language></Strings>
  <Device>
    <DeviceIdentification><Type>{nType}</Type><Id>{id}</Id><Version>{version}</Version></DeviceIdentification>
    <DeviceInfo><Name name=""s:name"">{id}</Name><Description name=""s:d"">-</Description><Vendor name=""s:v"">-</Vendor></DeviceInfo>
  </Device>
</DeviceDescription>";
            var repository = (PELTELOR.ElreVia.DeviceRepository.DeviceRepository)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            repository.ImportDevice(new MemoryStream(Encoding.UTF8.GetBytes(xml)), repository.Sources[0], folder);
        }

        internal static int Project => s_project.Value;

        internal static IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        internal static PELTELOR.ElreVia.StandIn.OnlineManager OnlineMgr
            => (PELTELOR.ElreVia.StandIn.OnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();

        /// <summary>The driver as the test manager finds it: among the loaded test runners, the one of that name.</summary>
        internal static ITestRunner2 Runner()
        {
            _ = Project;
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g))
                .Single(r => r.Name == DRIVER);
        }

        internal static TestAction Step(string stVerb) => new TestAction(stVerb, DRIVER, stVerb);

        /// <summary>Runs the step with arguments of its own; the outputs are returned.</summary>
        internal static TestCaseArguments Run(TestAction step, Context context = null, params TestCaseArgument[] arguments)
        {
            var args = new TestCaseArguments(arguments);
            Runner().Execute(step, args, args, context ?? new Context());
            return args;
        }

        /// <summary>The object of that name in the project (the one and only).</summary>
        internal static IMetaObject Object(string stName)
        {
            Guid[] found = ObjectMgr.GetAllObjects(Project, stName);
            return found.Length == 1 ? ObjectMgr.GetObjectToRead(Project, found[0]) : null;
        }

        /// <summary>A device TD-1 of the newest version, added below the parent (none: at the top) under a fresh name.</summary>
        internal static IMetaObject AddDevice(string stParent = null)
        {
            string stName = "Dev" + Guid.NewGuid().ToString("N").Substring(0, 8);
            TestAction step = Step("AddDevice").Set("DeviceName", stName).Set("AddDeviceMode", "add")
                .Set("DeviceID", "TD-1").Set("DeviceType", "4096").Set("NewestVersion", "true");
            Run(step.Set("DeviceParent", stParent ?? string.Empty));
            return Object(stName);
        }
    }

    /// <summary>The execution context of a test case: its scope objects and its report.</summary>
    class Context : IExecutionContext, IScopeObjects, IReportHelper
    {
        readonly Dictionary<string, object> _objects = new Dictionary<string, object>();
        internal readonly List<string> Report = new List<string>();

        public bool IsCalibration => false;
        public IScopeObjects ScopeObjects => this;
        public IReportHelper ReportHelper => this;

        public ITesteeVersionInformations2 TesteeVersions => null;
        public bool AddResultInformation(string stInformation, Scope scope = Scope.Execution) { Report.Add(stInformation); return true; }
        public void AddFile(string stFilePath, out string stInternalName) => throw new NotSupportedException();
        public Stream CreateFile(string stBaseName, out string stInternalName) => throw new NotSupportedException();

        public void Add(string stName, object state, Scope scope) => _objects[scope + stName] = state;
        public bool Contains(string stName, Scope scope) => _objects.ContainsKey(scope + stName);
        public object Get(string stName, Scope scope) => _objects.TryGetValue(scope + stName, out object state) ? state : null;
        public void Remove(string stName, Scope scope) => _objects.Remove(scope + stName);
    }
}
