using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace TestDriverObjects.Tests
{
    /// <summary>A factory of folders, as a plug-in offers one to the "add object" dialog; its argument is not used.</summary>
    [TypeGuid("{2E6B1C0D-5A4F-4B8E-9C3D-7F1A2B3C4D01}")]
    public class TestFolderFactory : IObjectFactory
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

    public class ObjectsDriverTests : IDisposable
    {
        const string Driver = "TestManager.Objects";
        readonly string _dir = Path.Combine(Path.GetTempPath(), "tdobjects-" + Guid.NewGuid().ToString("N"));
        static readonly Lazy<bool> s_host = new Lazy<bool>(() => { ComponentManager.Singleton.CreateSystemInstances(null); return true; });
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

        /// <summary>The runner as the test manager finds it: a plug-in type implementing ITestRunner2, by its name.</summary>
        static ITestRunner2 Runner() => ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITestRunner2).FullName)
            .Select(g => ComponentManager.Singleton.CreateInstance<ITestRunner2>(g)).Single(r => r.Name == Driver);

        static TestAction Step(string stVerb) => new TestAction(stVerb, Driver, stVerb);

        static readonly TestCaseArguments NoArgs = new TestCaseArguments();

        Guid Add(Guid parent, string stName, IObject obj) => SystemInstances.ObjectMgr.AddObject(_project, parent, Guid.NewGuid(), obj, stName, -1);

        Guid AddFolder(Guid parent, string stName) => Add(parent, stName, new TestFolderFactory().Create());

        Guid AddPou(Guid parent, string stName, string stDeclaration)
        {
            var pou = (IPOUObject)ComponentManager.Singleton.CreateInstance(new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}"));
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            return Add(parent, stName, pou);
        }

        Guid[] Find(string stPath) => SystemInstances.ObjectMgr.GetAllObjects(_project, stPath.Split('.')) ?? new Guid[0];

        // Job: object actions (AddNewObject) - the object the named factory creates is added below the parent.
        [Fact]
        public void AddNewObjectAddsTheFactorysObjectBelowTheParent()
        {
            AddFolder(Guid.Empty, "Parent");
            Runner().Execute(Step("AddNewObject").Set("ObjectName", "{name}").Set("ObjectParent", "Parent")
                .Set("FactoryName", typeof(TestFolderFactory).FullName), new TestCaseArguments(new TestCaseArgument("name", "Child")), NoArgs, null);
            Guid child = Find("Parent.Child").Single();
            Assert.True(typeof(IFolderObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(_project, child).ObjectType));
        }

        [Fact]
        public void AddNewObjectNeedsALoadedFactory()
        {
            var ex = Assert.Throws<MissingTestActionConfigurationEntryException>(() => Runner().Execute(
                Step("AddNewObject").Set("ObjectName", "X").Set("FactoryName", "No.Such.Factory"), NoArgs, NoArgs, null));
            Assert.Contains("No.Such.Factory", ex.Message);
        }

        // Job: structure actions (RenameObject, CopyObjects) - through the project's structured view.
        [Fact]
        public void RenameObjectRenamesAndRefusesAnUnsuitableName()
        {
            Guid folder = AddFolder(Guid.Empty, "F");
            Guid pou = AddPou(folder, "Old", "PROGRAM Old\nVAR END_VAR");
            Runner().Execute(Step("RenameObject").Set("ObjectPath", "F.Old").Set("NewObjectName", "New"), NoArgs, NoArgs, null);
            Assert.Equal("New", SystemInstances.ObjectMgr.GetMetaObjectStub(_project, pou).Name);

            var ex = Assert.Throws<TestFailedException>(() =>
                Runner().Execute(Step("RenameObject").Set("ObjectPath", "F.Missing").Set("NewObjectName", "Other"), NoArgs, NoArgs, null));
            Assert.Contains("F.Missing", ex.Message);
        }

        [Fact]
        public void CopyObjectsPastesACopyBelowTheParentAndReportsANameConflict()
        {
            AddFolder(Guid.Empty, "Source");
            Guid target = AddFolder(Guid.Empty, "Target");
            // Object names are unique in the project's name space: the copy is pasted under another name, and the step
            // fails naming the conflicting object.
            var ex = Assert.Throws<TestFailedException>(() => Runner().Execute(
                Step("CopyObjects").Set("ObjectParent", "Target").Set("NumObjects", "1").Set("ObjectPath_0", "Source"), NoArgs, NoArgs, null));
            Assert.Contains("Source conflicting", ex.Message);
            Assert.Single(SystemInstances.ObjectMgr.GetMetaObjectStub(_project, target).SubObjectGuids);
            Assert.Single(Find("Source"));
        }

        // Job: content actions (ChangeDeclaration) - the POU's declaration text is replaced, placeholders filled in.
        [Fact]
        public void ChangeDeclarationReplacesTheDeclarationText()
        {
            Guid pou = AddPou(Guid.Empty, "Prg", "PROGRAM Prg\nVAR END_VAR");
            Runner().Execute(Step("ChangeDeclaration").Set("POUName", "Prg").Set("ST-Code", "PROGRAM Prg\nVAR x : INT; END_VAR"), NoArgs, NoArgs, null);
            var obj = (IPOUObject)SystemInstances.ObjectMgr.GetObjectToRead(_project, pou).Object;
            Assert.Equal("PROGRAM Prg\nVAR x : INT; END_VAR", ((ITextVarDeclObject)obj.Interface).TextDocument.Text);

            Assert.Throws<TestPreconditionsException>(() =>
                Runner().Execute(Step("ChangeDeclaration").Set("POUName", "Nothing").Set("ST-Code", "x"), NoArgs, NoArgs, null));
        }

        [Fact]
        public void ChangeTaskNeedsATaskBelowATaskConfiguration()
        {
            AddFolder(Guid.Empty, "NoTask");
            Assert.ThrowsAny<TestExecutionException>(() =>
                Runner().Execute(Step("ChangeTask").Set("Task", "NoTask").Set("ChangePriority", "true").Set("Priority", "3"), NoArgs, NoArgs, null));
        }

        /// <summary>A controller of the device tree, of the device description the test names (its target settings are set by the test).</summary>
        class DeviceDouble : PELTELOR.ElreVia.DeviceObject.IDeviceObject, PELTELOR.ElreVia.Core.Device.IDeviceIdentification
        {
            public IMetaObject MetaObject { get; set; }
            public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification => this;
            public PELTELOR.ElreVia.DeviceObject.IDeviceInfo DeviceInfo => null;
            public PELTELOR.ElreVia.DeviceObject.IConnectorCollection Connectors => null;
            public PELTELOR.ElreVia.DeviceObject.IParameterSet DeviceParameterSet => null;
            public bool Disable { get; set; }
            public PELTELOR.ElreVia.DeviceObject.ICommunicationSettings CommunicationSettings => null;
            public int Type => 4096;
            public string Id { get; } = "tdobjects-" + Guid.NewGuid().ToString("N");
            public string Version => "1.0.0.0";
        }

        /// <summary>A device (its target settings: the task limits) with a task configuration holding the task "MainTask" (the task object plug-in's, 148).</summary>
        ITaskObject AddTask(params string[] settings)
        {
            var device = new DeviceDouble();
            var targetSettings = ((PELTELOR.ElreVia.StandIn.TargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.TargetSettings.ITargetSettingsManager>()).GetOrAddTargetSettings(device);
            for (int i = 0; i < settings.Length; i += 2)
                targetSettings.SetValue("taskconfiguration\\" + settings[i], settings[i + 1]);
            Guid config = Add(Add(Guid.Empty, "PLC", device), "TaskConfiguration", (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}")));
            Guid task = Add(config, "MainTask", (IObject)ComponentManager.Singleton.CreateInstance(new Guid("{98A2708A-9B18-4f31-82ED-A1465B24FA2D}")));
            return (ITaskObject)SystemInstances.ObjectMgr.GetObjectToRead(_project, task).Object;
        }

        static ITaskObject Read(ITaskObject task) => (ITaskObject)SystemInstances.ObjectMgr.GetObjectToRead(task.MetaObject.ProjectHandle, task.MetaObject.ObjectGuid).Object;

        // Job: content actions (ChangeTask) - priority, interval, watchdog and called POUs, checked against the device's task limits.
        [Fact]
        public void ChangeTaskChangesTheTaskWithinTheDevicesLimits()
        {
            var task = AddTask("max_priority", "15", "cycletime_min", "1000", "cycletime_max", "100000", "cycletime_modulo", "1000");
            Runner().Execute(Step("ChangeTask").Set("Task", "{task}").Set("ChangePriority", "true").Set("Priority", "15")
                .Set("ChangeInverval", "true").Set("IntervalTime", "20").Set("IntervalUnit", "ms")
                .Set("ChangeWatchdog", "true").Set("WatchdogEnableState", "true").Set("WatchdogTime", "50").Set("WatchdogUnit", "ms").Set("WatchdogSensivity", "2")
                .Set("AddPouEnabled", "true").Set("AddPouName", "PLC_PRG"),
                new TestCaseArguments(new TestCaseArgument("task", "MainTask")), NoArgs, null);
            task = Read(task);
            Assert.Equal(new[] { "15", "20", "ms", "True 50 ms 2", "PLC_PRG" },
                new[] { task.Priority, task.Interval, task.IntervalUnit, $"{task.Watchdog.Enabled} {task.Watchdog.Time} {task.Watchdog.TimeUnit} {task.Watchdog.Sensitivity}", string.Join(",", task.POUs.Cast<PELTELOR.ElreVia.TaskConfig.IPouObject>().Select(p => p.Name)) });

            Runner().Execute(Step("ChangeTask").Set("Task", "MainTask").Set("RemovePouEnabled", "true").Set("RemovePouName", "PLC_PRG"), NoArgs, NoArgs, null);
            Assert.Empty(Read(task).POUs.Cast<object>());
        }

        // The limits refuse the step, and a refused step leaves the task as it was.
        [Theory]
        [InlineData("ChangePriority", "Priority", "16", null, null)]                 // above max_priority
        [InlineData("ChangeInverval", "IntervalTime", "1500", "IntervalUnit", "µs")]  // not a multiple of the modulo (and no µs)
        [InlineData("ChangeInverval", "IntervalTime", "200", "IntervalUnit", "ms")]   // above cycletime_max
        [InlineData("ChangeWatchdog", "WatchdogTime", "3", "WatchdogUnit", "s")]      // above watchdog_time_max
        public void ChangeTaskRefusesValuesOutsideTheDevicesLimits(string stChange, string stKey, string stValue, string stUnitKey, string stUnit)
        {
            var task = AddTask("max_priority", "15", "cycletime_min", "1000", "cycletime_max", "100000", "cycletime_modulo", "1000", "watchdog_time_max", "2000000");
            string State(ITaskObject t) => $"{t.Priority}|{t.Interval}|{t.IntervalUnit}|{t.Watchdog.Time}|{t.Watchdog.TimeUnit}|{t.Watchdog.Enabled}";
            string stBefore = State(task);
            var step = Step("ChangeTask").Set("Task", "MainTask").Set(stChange, "true").Set(stKey, stValue).Set("WatchdogSensivity", "1").Set("WatchdogEnableState", "true");
            if (stUnitKey != null)
                step.Set(stUnitKey, stUnit);
            Assert.Throws<TestFailedException>(() => Runner().Execute(step, NoArgs, NoArgs, null));
            Assert.Equal(stBefore, State(Read(task)));
        }

        // Job: the test case editor gets the action's page (RenameObject: object and new name; CopyObjects: parent and objects).
        [Fact]
        public void TestCaseEditorGetsTheRenamePage()
        {
            var pages = ((PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner()).CreateConfigPages(Step("RenameObject"));
            Assert.Equal("RenameObjectPage", Assert.Single(pages).GetType().Name);
            Assert.Equal("CopyObjectsPage", Assert.Single(((PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner()).CreateConfigPages(Step("CopyObjects"))).GetType().Name);
            Assert.Equal("ChangeTaskPage", Assert.Single(((PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner()).CreateConfigPages(Step("ChangeTask"))).GetType().Name);
            Assert.Empty(((PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner()).CreateConfigPages(Step("CopySelectedObjects")));
        }

        // Fix: the pages' layouts (.resx) were empty; the rename page shows its new name field right of its label, inside the page.
        [Fact]
        public void RenamePageShowsTheNewNameBesideItsLabel()
        {
            var page = Assert.Single(((PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner()).CreateConfigPages(Step("RenameObject"))).Control;
            using (var form = new System.Windows.Forms.Form { ClientSize = new System.Drawing.Size(450, 300) })
            {
                page.Dock = System.Windows.Forms.DockStyle.Fill;
                form.Controls.Add(page);
                form.Show();
                var label = page.Controls.Find("_nameLabel", true).Single();
                var box = page.Controls.Find("_nameTextBox", true).Single();
                Assert.Equal("New name:", label.Text);
                Assert.True(page.ClientRectangle.Contains(box.Parent.Bounds) && box.Left > label.Right && box.Right <= box.Parent.ClientSize.Width
                    && box.Top < label.Bottom && label.Top < box.Bottom, box.Parent.Bounds + " " + label.Bounds + " " + box.Bounds);
            }
        }

        // Fix: the layouts of the change-task, move and add-object pages (.resx) were empty; each control now stands inside
        // its parent (groups, tables, panels), none over another, its label showing its text.
        [Theory]
        [InlineData("ChangeTask", "_watchdogSensivityLabel", "Sensitivity:")]
        [InlineData("MoveObjects", "_newParentLabel", "New parent:")]
        [InlineData("AddNewObject", "_parentObjectLabel", "Parent object:")]
        public void PageShowsEachControlInsideItsParentNoneOverAnother(string stVerb, string stLabel, string stText)
        {
            var page = Assert.Single(((PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator)Runner()).CreateConfigPages(Step(stVerb))).Control;
            using (var form = new System.Windows.Forms.Form { ClientSize = page.Size })
            {
                page.Dock = System.Windows.Forms.DockStyle.Fill;
                form.Controls.Add(page);
                form.Show();
                Assert.Equal(stText, page.Controls.Find(stLabel, true).Single().Text);
                Assert.Empty(Misplaced(page));
            }
        }

        /// <summary>The visible controls outside their parent or over a sibling, down through the page's groups, tables and panels.</summary>
        static System.Collections.Generic.IEnumerable<string> Misplaced(System.Windows.Forms.Control parent)
        {
            var children = parent.Controls.Cast<System.Windows.Forms.Control>().Where(c => c.Visible).ToList();
            foreach (var c in children)
            {
                if (!parent.ClientRectangle.Contains(c.Bounds))
                    yield return c.Name + " " + c.Bounds + " outside " + parent.Name;
                foreach (var other in children.Where(o => o != c && o.Bounds.IntersectsWith(c.Bounds)))
                    yield return c.Name + " over " + other.Name;
                if (c is System.Windows.Forms.GroupBox || c is System.Windows.Forms.Panel || c is System.Windows.Forms.SplitContainer)
                    foreach (string stProblem in Misplaced(c))
                        yield return stProblem;
            }
        }

        [Fact]
        public void UnknownVerbIsRefused()
        {
            Assert.Throws<UnknownTestExecutorVerbException>(() => Runner().Execute(Step("Explode"), NoArgs, NoArgs, null));
        }
    }
}
