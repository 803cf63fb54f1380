using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FileCommands;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace PelreLin.FenlaRex.Project.Tests
{
    public class ProjectWizardTests
    {
        static readonly Guid PROJECT_WIZARD = new Guid("{D6C8F707-E8D3-467C-9F69-ACB8C32CE55A}");
        static readonly Guid NEW_PROJECT_COMMAND = new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}");

        static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        static IMetaObjectStub Child(int handle, Guid parent, string name)
        {
            Guid[] children = parent == Guid.Empty ? ObjectMgr.GetAllObjects(handle).Where(g => ObjectMgr.GetMetaObjectStub(handle, g).ParentObjectGuid == Guid.Empty).ToArray() : ObjectMgr.GetMetaObjectStub(handle, parent).SubObjectGuids;
            return children.Select(g => ObjectMgr.GetMetaObjectStub(handle, g)).Single(s => s.Name == name);
        }

        /// <summary>Installs the controllers (versions of one, and a module).</summary>
        static void InstallControllers()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            foreach (string version in new[] { "1.9.0.0", "1.2.0.0", "1.10.0.0" })
                InstalledControllers.Install("AX-308", version, "AX-308 " + version);
            InstalledControllers.Install("Module", "1.0.0.0", "Module", false);
        }

        /// <summary>
        /// The wizard (created by its type guid, as the host's "new project" does) lists the top-level
        /// controllers with their versions, highest first and preselected; confirmed, it builds the controller, its application
        /// with PLC_PRG in the chosen language, the task configuration with the cyclic main task calling
        /// PLC_PRG, and the Standard library, and remembers the choice.
        /// </summary>
        [Fact]
        public void NewProjectGetsControllerApplicationPlcPrgAndMainTask()
        {
            InstallControllers();

            string[] devices = null;
            string[] versions = null;
            string name = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form page = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is ProjectWizardPage);
                if (page == null)
                    return;
                timer.Stop();
                var combos = page.Controls.OfType<ComboBox>().ToDictionary(c => c.Name);
                devices = combos["deviceComboBox"].Items.Cast<object>().Select(i => i.ToString()).ToArray();
                versions = combos["versionComboBox"].Items.Cast<string>().ToArray();
                name = page.Controls.OfType<Label>().Single(l => l.Name == "nameContent").Text;
                page.Controls.OfType<Button>().Single(b => b.Name == "_okButton").PerformClick();
            };
            timer.Start();

            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            IProject project = ComponentManager.Singleton.CreateInstance<IProjectWizard>(PROJECT_WIZARD).Execute("Machine", location);

            Assert.Single(devices);
            Assert.Equal(new[] { "1.10.0.0", "1.9.0.0", "1.2.0.0" }, versions);
            Assert.Equal("AX-308 1.10.0.0", name);
            int handle = project.Handle;
            IMetaObjectStub device = Child(handle, Guid.Empty, "Controller_1");
            IMetaObjectStub application = Child(handle, Child(handle, device.ObjectGuid, "Plc Logic").ObjectGuid, "Application");
            Assert.Equal(application.ObjectGuid, project.ActiveApplication);
            var plcPrg = (IPOUObject)ObjectMgr.GetObjectToRead(handle, Child(handle, application.ObjectGuid, "PLC_PRG").ObjectGuid).Object;
            Assert.IsType<PELTELOR.ElreVia.StandIn.STImplementationObject>(plcPrg.Implementation);
            Assert.Equal("PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR", ((ITextVarDeclObject)plcPrg.Interface).TextDocument.Text);
            IMetaObjectStub mainTask = Child(handle, Child(handle, application.ObjectGuid, "Task Configuration").ObjectGuid, "MainTask");
            Assert.Equal("T#200ms", ((ITaskObject)ObjectMgr.GetObjectToRead(handle, mainTask.ObjectGuid).Object).IntervalParameters[0].Value);
            Assert.Equal(typeof(PELTELOR.ElreVia.TaskObject.TaskPOUCallObject), Child(handle, mainTask.ObjectGuid, "PLC_PRG").ObjectType);
            Assert.Equal(new[] { "Standard = Standard, * (System)" }, TestLibraryLoader.Loaded);
            project.Close();
        }

        /// <summary>
        /// New Project, run as the window runs it, with the template "Standard" chosen in its dialog, makes the project
        /// with the standard project's wizard: the controller chosen on its page, with PLC logic, application, PLC_PRG and
        /// the task configuration with the main task.
        /// </summary>
        [Fact]
        public void NewProjectWithTheStandardTemplateRunsTheProjectWizard()
        {
            InstallControllers();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (NewProjectDialog dialog in Application.OpenForms.OfType<NewProjectDialog>().ToArray())
                {
                    foreach (ComboBox combo in dialog.Controls.OfType<ComboBox>())
                        combo.Text = combo.DropDownStyle == ComboBoxStyle.DropDownList ? "Standard" : location;
                    ((Button)dialog.AcceptButton).PerformClick();
                }
                foreach (ProjectWizardPage page in Application.OpenForms.OfType<ProjectWizardPage>().ToArray())
                    page.Controls.OfType<Button>().Single(b => b.Name == "_okButton").PerformClick();
            };
            timer.Start();
            ICommand command = SystemInstances.Engine.CommandManager.GetCommand(NEW_PROJECT_COMMAND);

            command.ExecuteBatch(command.CreateBatchArguments());

            timer.Dispose();
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            int handle = project.Handle;
            IMetaObjectStub application = Child(handle, Child(handle, Child(handle, Guid.Empty, "Controller_1").ObjectGuid, "Plc Logic").ObjectGuid, "Application");
            Assert.True(typeof(IPOUObject).IsAssignableFrom(Child(handle, application.ObjectGuid, "PLC_PRG").ObjectType));
            Assert.True(typeof(ITaskObject).IsAssignableFrom(Child(handle, Child(handle, application.ObjectGuid, "Task Configuration").ObjectGuid, "MainTask").ObjectType));
            project.Close();
        }

        /// <summary>The wizard keys the controllers of the repository by id, type and version; an id differing only in case is the same controller.</summary>
        [Fact]
        public void ControllerKeysDifferingOnlyInTheCaseOfTheIdAreOneKey()
        {
            Type type = typeof(ProjectWizardPage).Assembly.GetType("PelreLin.FenlaRex.Project.DeviceIdTypeVersion", true);
            Func<string, object> key = id => Activator.CreateInstance(type, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new object[] { id, 4096, "1.0.0.0" }, null);

            var keys = new System.Collections.Generic.HashSet<object> { key("AX-308") };

            Assert.Contains(key("ax-308"), keys);
        }
    }
}
