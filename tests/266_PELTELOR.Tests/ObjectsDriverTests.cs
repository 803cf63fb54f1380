using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TMObjects;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using Xunit;

namespace TMObjects.Tests
{
    /// <summary>
    /// The older object driver 'ElreVia.Objects' works only when the host's test driver activator signs it. This build's
    /// host has no activator (licensing always refuses): the test manager finds the driver and its configurator, but they
    /// offer no verbs and no pages and refuse every step. The test cases the driver hands its verbs to are run on their own.
    /// </summary>
    public class ObjectsDriverTests : IDisposable
    {
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });
        readonly string _dir = Path.Combine(Path.GetTempPath(), "tmobjects-" + Guid.NewGuid().ToString("N"));
        readonly int _project;

        public ObjectsDriverTests()
        {
            _ = s_host.Value;
            Directory.CreateDirectory(_dir);
            _project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(_dir, "objects.project"), true).Handle;
        }

        public void Dispose()
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Directory.Delete(_dir, true);
        }

        static T Find<T>(string stName, Func<T, string> name) where T : class => ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
            .Select(g => ComponentManager.Singleton.CreateInstance<T>(g)).Single(r => name(r) == stName);

        static TestAction Step(string stVerb) => new TestAction(stVerb, "ElreVia.Objects", stVerb);

        static readonly TestCaseArguments NoArgs = new TestCaseArguments();

        Guid AddFolder(Guid parent, string stName) => SystemInstances.ObjectMgr.AddObject(_project, parent, Guid.NewGuid(),
            (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}")), stName, -1);

        static void AssertRefused(string stVerb)
        {
            var runner = Find<ITestRunner2>("ElreVia.Objects", r => r.Name);
            Assert.Empty(runner.Verbs);
            var ex = Assert.Throws<TestPreconditionsException>(() => runner.Execute(Step(stVerb), NoArgs, NoArgs, null));
            Assert.Equal("TestDriver is not enabled.", ex.Message);
        }

        // Jobs: object verbs, selection/clipboard/rename verbs and editor verbs - refused without the activator.
        [Fact]
        public void ObjectVerbsAreRefusedWithoutTheActivator() => AssertRefused("AddNewObject");

        [Fact]
        public void SelectionAndClipboardVerbsAreRefusedWithoutTheActivator() => AssertRefused("RenameObject");

        [Fact]
        public void EditorVerbsAreRefusedWithoutTheActivator() => AssertRefused("OpenEditor");

        // Job: configuration pages - the test case editor's configurator offers none without the activator.
        [Fact]
        public void ConfigurationPagesAreNotOfferedWithoutTheActivator()
        {
            var configurator = Find<ITestCaseConfigurator>("ElreVia.Objects", c => c.Name);
            Assert.Empty(configurator.CreateConfigPages(Step("RenameObject")) ?? new ITestCaseConfiguratorPage[0]);
        }

        [Fact]
        public void RenameObjectTestcaseRenamesTheNode()
        {
            Guid folder = AddFolder(Guid.Empty, "Old");
            new RenameObjectTestcase().Execute(Step("RenameObject").Set("ObjectPath", "Old").Set("NewObjectName", "{n}"),
                new TestCaseArguments(new TestCaseArgument("n", "New")), NoArgs);
            Assert.Equal("New", SystemInstances.ObjectMgr.GetMetaObjectStub(_project, folder).Name);
        }

        [Fact]
        public void ExistsObjectTestCaseComparesTheTypeByGuidOrName()
        {
            AddFolder(Guid.Empty, "F");
            var test = new ExistsObjectTestCase();
            test.Execute(Step("ExistsObject").Set("ObjectPath", "F").Set("ObjectTypeFilter", "IFolderObject"), NoArgs, NoArgs);
            test.Execute(Step("ExistsObject").Set("ObjectPath", "F").Set("ObjectTypeFilter", "{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}"), NoArgs, NoArgs);
            Assert.Throws<TestFailedException>(() =>
                test.Execute(Step("ExistsObject").Set("ObjectPath", "F").Set("ObjectTypeFilter", "IPOUObject"), NoArgs, NoArgs));
            Assert.Throws<TestFailedException>(() =>
                test.Execute(Step("ExistsObject").Set("ObjectPath", "Missing").Set("ObjectTypeFilter", "IFolderObject"), NoArgs, NoArgs));
        }
    }
}
