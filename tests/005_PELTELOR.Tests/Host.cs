using System;
using System.Linq;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.StandIn;
using PELTELOR.ElreVia.VisualElem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Tests
{
    /// <summary>The stand-in host with a primary project that a test fills with an application, POUs, visualizations and composer modules.</summary>
    internal sealed class Host : IDisposable
    {
        /// <summary>
        /// A module Tank (function block TankFB: rLevel, xRecord, a sub-module's slot) with a trend recording Level (task,
        /// cycle, a limit of records, a condition) and a trend variable of the level (color, line, a MAX warning).
        /// </summary>
        internal const string TANK =
            "MODULE Tank IMPLEMENTED_BY TankFB\n" +
            "SEC std.Toplevel\nEND_SEC\n" +
            "SEC tre.Trend\n" +
            "  SEC TrendRecording : Level\n    Task := 'MainTask';\n    CycleTime := T#100ms;\n    LimitType := CountRecords;\n    LimitMaximum := 1000;\n    RecordCondition := xRecord;\n  END_SEC\n" +
            "  SEC TrendVariable : Lvl\n    Variable := rLevel;\n    TrendRecording := Level;\n    Color := 16#FF0000FF;\n    LineWidth := 2;\n    LineStyle := Dash;\n" +
            "    SEC Warning : MAX\n      Limit := 90.5;\n    END_SEC\n  END_SEC\n" +
            "END_SEC\n";

        internal const string TANK_FB = "FUNCTION_BLOCK TankFB\nVAR_INPUT\n\trLevel : REAL;\n\txRecord : BOOL;\n\tsName : STRING;\nEND_VAR\n";

        /// <summary>The Visu section of the recording Level: the template TrendTemplate, embedded at the placeholder TrendArea.</summary>
        internal const string VISU = "    SEC Visu\n      VisuPlaceholder := 'TrendArea';\n      VisuTemplate := 'TrendTemplate';\n    END_SEC\n";

        static Host()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        public Host()
        {
            Project = SystemInstances.Engine.Projects.CreateProject("005test_" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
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

        public Guid Child(Guid parent, string stName)
        {
            return ObjectMgr.GetMetaObjectStub(Project, parent).SubObjectGuids.FirstOrDefault(g => string.Equals(Name(g), stName, StringComparison.OrdinalIgnoreCase));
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

        public Guid Application()
        {
            return Add(Add(Guid.Empty, new PELTELOR.ElreVia.DeviceObject.DeviceObject(), "PLC"), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
        }

        public Guid Pou(string stDeclaration)
        {
            var pou = new PELTELOR.ElreVia.StandIn.POUObject();
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            return Add(Guid.Empty, pou, stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        }

        public Guid Module(string stDeclaration)
        {
            return Add(Guid.Empty, new ModuleDeclObject { DeclarationText = stDeclaration }, stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        }

        /// <summary>The module Tank (its declaration as given), its function block, and its toplevel instance Tank1 in the application.</summary>
        public ModuleInstanceObject Tank(Guid app, string stDeclaration = TANK)
        {
            Pou(TANK_FB);
            Module(stDeclaration);
            var tank1 = new ModuleInstanceObject { ModulePath = "Tank", Application = app };
            Add(Guid.Empty, tank1, "Tank1");
            return tank1;
        }

        /// <summary>A visualization with elements of the types and names given (type, name, type, name, ...).</summary>
        public Guid Visualization(string stName, params string[] typesAndNames)
        {
            var visu = new Visualization { Width = 400, Height = 300 };
            for (int i = 0; i < typesAndNames.Length; i += 2)
            {
                var elem = new GenericVisualElem(typesAndNames[i], null) { InstanceName = typesAndNames[i + 1], Id = i / 2 + 1 };
                elem.SetRect(10 * i, 20, 300, 200);
                visu.Elements.Add(elem);
            }
            return Add(Guid.Empty, visu, stName);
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
}
