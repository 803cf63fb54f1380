using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator.Tests
{
    /// <summary>The stand-in host with a primary project that a test fills with an application, its tasks, POUs and composer modules.</summary>
    internal sealed class Host : IDisposable
    {
        /// <summary>A module Line: its function block LineFB has the input xStart and output xRunning (its IOs Start and Running);
        /// it names MainTask as its HIGH standard task and declares a folder Ctrl with the CFC program Main (HIGH) in it, its
        /// module call in Main and an IO call of StartButton for Start and of Lamp for Running.</summary>
        internal const string LINE =
            "MODULE Line IMPLEMENTED_BY LineFB\n" +
            "SEC std.Toplevel\n  SEC StandardTask : HIGH\n    Name := MainTask;\n  END_SEC\n  SEC StandardTask : LOW\n    Name := SlowTask;\n  END_SEC\nEND_SEC\n" +
            "SEC std.Io\n  SEC Input : Start\n    Variable := xStart;\n  END_SEC\n  SEC Output : Running\n    Variable := xRunning;\n  END_SEC\nEND_SEC\n" +
            "SEC cfc.CFCCreation\n" +
            "  SEC CreateFolder : Ctrl\n  END_SEC\n" +
            "  SEC CreateCFCProgram : Main\n    StandardCallTask := HIGH;\n    ParentFolder := Ctrl;\n  END_SEC\n" +
            "  SEC CreateCFCModuleCall\n    PreferredCFCProgram := Main;\n  END_SEC\n" +
            "  SEC CreateCFCIOCall : Start\n    FB := StartButton;\n  END_SEC\n" +
            "  SEC CreateCFCIOCall : Running\n    FB := Lamp;\n  END_SEC\n" +
            "END_SEC\n";

        internal const string LINE_FB = "FUNCTION_BLOCK LineFB\nVAR_INPUT\n\txStart : BOOL;\nEND_VAR\nVAR_OUTPUT\n\txRunning : BOOL;\nEND_VAR\n";

        static Host()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        public Host()
        {
            Project = SystemInstances.Engine.Projects.CreateProject("002test_" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
        }

        public int Project { get; }

        public IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        public void Dispose()
        {
            SystemInstances.Engine.Projects.GetProjectByHandle(Project)?.Close();
        }

        public Guid Add(Guid parent, IObject obj, string stName)
        {
            return ObjectMgr.AddObject(Project, parent, Guid.NewGuid(), obj, stName, -1);
        }

        public T Get<T>(Guid guid) where T : class
        {
            return ObjectMgr.GetObjectToRead(Project, guid).Object as T;
        }

        public string Name(Guid guid) => ObjectMgr.GetMetaObjectStub(Project, guid).Name;

        /// <summary>The child of the object (of the project's root when Guid.Empty) with that name (ignoring case); Guid.Empty when none.</summary>
        public Guid Child(Guid parent, string stName)
        {
            IEnumerable<Guid> children = parent == Guid.Empty
                ? ObjectMgr.GetAllObjects(Project).Where(g => ObjectMgr.GetMetaObjectStub(Project, g).ParentObjectGuid == Guid.Empty)
                : ObjectMgr.GetMetaObjectStub(Project, parent).SubObjectGuids;
            return children.FirstOrDefault(g => string.Equals(Name(g), stName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The object at the path of names below the object.</summary>
        public Guid Path(Guid parent, params string[] names)
        {
            foreach (string stName in names)
            {
                parent = Child(parent, stName);
                Assert.True(parent != Guid.Empty, "missing: " + stName);
            }
            return parent;
        }

        /// <summary>An application below a controller, with a task configuration holding the tasks (148's task objects, made by the component model).</summary>
        public Guid Application(params string[] tasks)
        {
            Guid app = Add(Add(Guid.Empty, new PELTELOR.ElreVia.DeviceObject.DeviceObject(), "PLC"), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
            Guid config = Add(app, new TaskConfigDouble(), "Task Configuration");
            foreach (string stTask in tasks)
                Add(config, ComponentManager.Singleton.CreateInstance<ITaskObject>(ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ITaskObject).FullName).Single()), stTask);
            return app;
        }

        /// <summary>The names of the POUs the task calls.</summary>
        public string[] TaskCalls(Guid app, string stTask)
        {
            var task = Get<ITaskObject>(Path(app, "Task Configuration", stTask));
            return task.POUs.Cast<IPouObject>().Select(p => p.Name).ToArray();
        }

        /// <summary>A POU of the declaration (a function block, its name after the keyword).</summary>
        public Guid Pou(string stDeclaration)
        {
            var pou = new PELTELOR.ElreVia.StandIn.POUObject();
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            return Add(Guid.Empty, pou, stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        }

        /// <summary>The module Line, its function block and the IO function blocks, and its toplevel instance Line1 in the application.</summary>
        public ModuleInstanceObject Line(Guid app, string stDeclaration = LINE)
        {
            Pou(LINE_FB);
            Pou("FUNCTION_BLOCK StartButton\nVAR_OUTPUT\n\txPressed : BOOL;\nEND_VAR\n");
            Pou("FUNCTION_BLOCK Lamp\nVAR_INPUT\n\txOn : BOOL;\nEND_VAR\n");
            Module(stDeclaration);
            var line1 = new ModuleInstanceObject { ModulePath = "Line", Application = app };
            Add(Guid.Empty, line1, "Line1");
            return line1;
        }

        public Guid Module(string stDeclaration)
        {
            return Add(Guid.Empty, new ModuleDeclObject { DeclarationText = stDeclaration }, stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        }

        public GenerationRun Run()
        {
            return new GenerationRun(Project);
        }

        public static string[] Errors(GenerationRun run)
        {
            return run.Logger.Messages.Where(m => m.Severity == PELTELOR.ElreVia.Core.Messages.Severity.Error).Select(m => m.Text).ToArray();
        }
    }

    class TaskConfigDouble : ITaskConfigObject
    {
        public IMetaObject MetaObject { get; set; }
        public ITaskChecker Checker => null;
    }
}
