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
    /// <summary>An object with one stored text (archived by its type guid), as a plug-in's object is.</summary>
    [TypeGuid("{5B0F3C2A-9D1E-4C7B-8A6F-2E4D1C3B5A07}")]
    public class NoteObject : GenericObject2, IObject
    {
        public IMetaObject MetaObject { get; set; }

        [DefaultSerialization("Text")]
        public string Text { get; set; }
    }

    /// <summary>A factory of folders, as a plug-in offers one to the "add object" dialog.</summary>
    [TypeGuid("{C9DD341F-1C90-4FC9-A0D2-4E6D19A13F5D}")]
    public class FolderFactory : IObjectFactory
    {
        public IObject Create(params string[] arguments) => (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{738BEA1E-99BB-4f04-90BB-A7A567E74E3A}"));
        public void ObjectCreated(int nProjectHandle, Guid objectGuid) { }
        public IObject Create() => Create(new string[0]);
        public Type ObjectType => typeof(IFolderObject);
        public string Name => "Folder";
        public string Description => "Folder";
        public System.Drawing.Icon LargeIcon => null;
        public string ObjectBaseName => "Folder";
        public Guid Namespace => Guid.Empty;
        public System.Windows.Forms.Control WizardPage => null;
        public System.Windows.Forms.Control ObjectNameControl => null;
    }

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

        // A step that expects the name to be taken fails when the object is added all the same.
        [Fact]
        public void AddNewObjectFailsWhenTheExpectedNameConflictDoesNotHappen()
        {
            Assert.Throws<TestFailedException>(() => new AddNewObjectTestcase().Execute(Step("AddNewObject").Set("ObjectName", "F")
                .Set("FactoryName", typeof(FolderFactory).FullName).Set("ErrorReason", "AmbigousName"), NoArgs, NoArgs));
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
        Guid AddNote(Guid parent, string stName, string stText) => SystemInstances.ObjectMgr.AddObject(_project, parent, Guid.NewGuid(), new NoteObject { Text = stText }, stName, -1);

        string Text(Guid note) => ((NoteObject)SystemInstances.ObjectMgr.GetObjectToRead(_project, note).Object).Text;

        void SetText(Guid note, string stText)
        {
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(_project, note);
            ((NoteObject)meta.Object).Text = stText;
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
        }

        // Job: object verbs (SaveObject, ReplaceObject) - a saved object's content replaces an object's; its name, place
        // and the objects below it stay, and no other object is left behind.
        [Fact]
        public void ReplaceObjectPutsTheSavedContentInPlace()
        {
            Guid note = AddNote(AddFolder(Guid.Empty, "F"), "N", "saved");
            Guid child = AddNote(note, "C", "child");
            string stFile = Path.Combine(_dir, "n.export");
            ObjectExportImport.Export(Utilities.FindSVNodeByPath(_project, "F.N"), stFile);
            SetText(note, "changed");
            int nObjects = SystemInstances.ObjectMgr.GetAllObjects(_project).Length;

            new ReplaceObjectTestcase().Execute(Step("ReplaceObject").Set("ObjectPath", "F.N").Set("SourceFileName", "{file}"),
                new TestCaseArguments(new TestCaseArgument("file", stFile)), NoArgs);
            Assert.Equal("saved", Text(note));
            Assert.Equal("N", SystemInstances.ObjectMgr.GetMetaObjectStub(_project, note).Name);
            Assert.Equal(new[] { child }, SystemInstances.ObjectMgr.GetMetaObjectStub(_project, note).SubObjectGuids);
            Assert.Equal(nObjects, SystemInstances.ObjectMgr.GetAllObjects(_project).Length);
        }

        // The configurator keeps the single-object export in the step as text; that text replaces the object.
        [Fact]
        public void ReplaceObjectTakesTheConfiguratorsExportAsText()
        {
            Guid note = AddNote(Guid.Empty, "N", "v1");
            var export = new MemoryStream();
            ObjectExportImport.ExportObjectOnly(Utilities.FindSVNodeByPath(_project, "N"), export);
            string stData = ReplaceObjectTestcase.DataInConfigurationEncoding.GetString(export.ToArray());
            SetText(note, "v2");

            new ReplaceObjectTestcase().Execute(Step("ReplaceObject").Set("ObjectPath", "N").Set("DataFromConfiguration", "true").Set("ObjectData", stData), NoArgs, NoArgs);
            Assert.Equal("v1", Text(note));
        }

        // An object of another type, or data that holds no object, is refused; the object stays as it was.
        [Fact]
        public void ReplaceObjectRefusesAnotherTypeAndUnreadableData()
        {
            Guid note = AddNote(Guid.Empty, "N", "kept");
            AddFolder(Guid.Empty, "F");
            var export = new MemoryStream();
            ObjectExportImport.ExportObjectOnly(Utilities.FindSVNodeByPath(_project, "F"), export);
            int nObjects = SystemInstances.ObjectMgr.GetAllObjects(_project).Length;

            var ex = Assert.Throws<TestFailedException>(() => new ReplaceObjectTestcase().Execute(Step("ReplaceObject").Set("ObjectPath", "N")
                .Set("DataFromConfiguration", "true").Set("ObjectData", System.Text.Encoding.UTF8.GetString(export.ToArray())), NoArgs, NoArgs));
            Assert.Contains("NoteObject", ex.Message);
            Assert.Throws<TestFailedException>(() => new ReplaceObjectTestcase().Execute(Step("ReplaceObject").Set("ObjectPath", "N")
                .Set("DataFromConfiguration", "true").Set("ObjectData", "AAAAAA=="), NoArgs, NoArgs));
            Assert.Equal("kept", Text(note));
            Assert.Equal(nObjects, SystemInstances.ObjectMgr.GetAllObjects(_project).Length);
        }
    }
}
