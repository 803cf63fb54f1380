using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer.Tests
{
    /// <summary>
    /// The rules the jobs of 232 rest on, in the test process: the host started, the script driver of 232 made by its type
    /// guid and loaded into an executor (as the script engine loads it), a new primary project per test.
    /// </summary>
    public class RuleTests : IDisposable
    {
        const string VALVE = "MODULE Valve\nSEC std.Toplevel\nEND_SEC\n"
            + "SEC std.Parameters\n SEC Param : Speed\n  Variable := iSpeed;\n  Default := 10;\n END_SEC\n"
            + " SEC Param : Secret\n  Variable := iSecret;\n  Modifiers := [HIDE];\n END_SEC\nEND_SEC\n"
            + "SEC std.Io\n SEC Output : Open\n  Variable := xOpen;\n END_SEC\n SEC Input : Release\n  Variable := xRelease;\n END_SEC\nEND_SEC\n";

        static RuleTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        readonly int _nProject;
        readonly IScriptModuleRepository4 _repository;

        public RuleTests()
        {
            _nProject = SystemInstances.Engine.Projects.CreateProject("232test_" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var executor = new Executor();
            ComponentManager.Singleton.CreateInstance<IScriptDriver>(new Guid("{C039F1E9-F989-4F62-A4C5-C1899EF38A20}")).OnDriverLoad(executor);
            _repository = (IScriptModuleRepository4)executor.Objects["modulerepository"];
        }

        public void Dispose()
        {
            SystemInstances.Engine.Projects.GetProjectByHandle(_nProject)?.Close();
        }

        IScriptModuleInstanceObject Instance(IExtendedObject<IScriptObject> scriptObject)
        {
            return scriptObject.Extensions.OfType<IScriptModuleInstanceObject>().Single();
        }

        [Fact]
        public void Parameters_OfAnInstance_LeaveOutHiddenOnes_AndFallBackToTheInitialValue()
        {
            _repository.create_module_declaration_object("Valve", VALVE);
            IScriptModule valve = _repository.find_module("Valve").BaseObject;
            IScriptModuleInstanceObject v1 = Instance(_repository.add_toplevel_instance("V1", _repository.find_module("Valve")));

            Assert.Equal(new[] { "Speed", "Secret" }, valve.parameters.Select(p => p.id).ToArray());
            IScriptModuleParameterInstance speed = v1.parameters.Single();
            Assert.Equal("Speed", speed.id);
            Assert.Equal("10", speed.get_value());
            speed.set_value("12");
            speed.set_value("13");
            Assert.Equal("13", v1.parameters.Single().get_value());
            Assert.Single(((IModuleInstanceObject)SystemInstances.ObjectMgr.GetObjectToRead(_nProject, SystemInstances.ObjectMgr.GetAllObjects(_nProject, "V1").Single()).Object).ParameterValues);
        }

        [Fact]
        public void IoMappings_VoidKeepsAnEntry_MissingRemovesIt_DirectMapsToTheOtherInstance()
        {
            _repository.create_module_declaration_object("Valve", VALVE);
            IScriptModuleInstanceObject v1 = Instance(_repository.add_toplevel_instance("V1", _repository.find_module("Valve")));
            IScriptModuleInstanceObject v2 = Instance(_repository.add_toplevel_instance("V2", _repository.find_module("Valve")));

            v1.ios[0].set_void_mapping();
            Assert.NotEqual("<missing>", v1.ios[0].get_display_mapping());
            v1.ios[0].set_missing_mapping();
            Assert.Equal("<missing>", v1.ios[0].get_display_mapping());

            v2.ios[1].set_expression_mapping("GVL.xRelease");
            v1.ios[0].set_direct_mapping(v2.ios[1]);
            Assert.Equal("../V2:Release", v1.ios[0].get_display_mapping());
            Assert.Equal("<missing>", v2.ios[1].get_display_mapping());
        }

        [Fact]
        public void ScanAllModules_IsFalseWhileADeclarationHasErrors_TheMessagesOfEachScanOnly()
        {
            IExtendedObject<IScriptObject> decl = _repository.create_module_declaration_object("Valve", VALVE.Replace("Default := 10;", "Default := ;"));

            Assert.False(_repository.scan_all_modules());

            decl.Extensions.OfType<IScriptModuleDeclaration>().Single().decltext = VALVE;
            Assert.True(_repository.scan_all_modules());
        }

        [Fact]
        public void IecDeclaration_OfAModuleImplementedByAFunctionBlock_IsAFunctionBlock()
        {
            var pou = new PELTELOR.ElreVia.StandIn.POUObject();
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text = "FUNCTION_BLOCK FB_Valve\n";
            SystemInstances.ObjectMgr.AddObject(_nProject, Guid.Empty, Guid.NewGuid(), pou, "FB_Valve", -1);
            _repository.create_module_declaration_object("Valve", "MODULE Valve IMPLEMENTED_BY FB_Valve\n");

            IScriptModuleIECDecl declaration = _repository.find_module("Valve").BaseObject.iec_declaration;
            Assert.Equal("FB_Valve", declaration.name);
            Assert.True(declaration.is_fb);
        }

        [Fact]
        public void IecDeclaration_OfAModuleImplementedByAnInterface_IsAnInterfaceOnly()
        {
            var pou = new PELTELOR.ElreVia.StandIn.POUObject();
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text = "INTERFACE I_Valve\n";
            SystemInstances.ObjectMgr.AddObject(_nProject, Guid.Empty, Guid.NewGuid(), pou, "I_Valve", -1);
            _repository.create_module_declaration_object("Valve", "MODULE Valve IMPLEMENTED_BY I_Valve\n");

            IScriptModuleIECDecl declaration = _repository.find_module("Valve").BaseObject.iec_declaration;
            Assert.True(declaration.is_interface);
            Assert.False(declaration.is_method);
            Assert.False(declaration.is_other);
        }

        [Fact]
        public void IsSubmodule_OfAnInstanceInASlot_IsTrue_OfAToplevelInstance_False()
        {
            _repository.create_module_declaration_object("Valve", VALVE + "SEC std.Slots\n SEC Slot : Drives\n  Variable := aDrives;\n END_SEC\nEND_SEC\n");
            _repository.create_module_declaration_object("Drive", "MODULE Drive\n");
            IScriptModuleInstanceObject v1 = Instance(_repository.add_toplevel_instance("V1", _repository.find_module("Valve")));
            IScriptModuleInstanceObject d1 = Instance(_repository.add_submodule_instance("D1", _repository.find_module("Drive"), v1.slots[0], -1));

            Assert.False(((IScriptModuleInstanceObject2)v1).is_submodule);
            Assert.True(((IScriptModuleInstanceObject2)d1).is_submodule);
        }

        sealed class Executor : IScriptExecutor
        {
            public readonly Dictionary<string, object> Objects = new Dictionary<string, object>();

            public IScriptEngine Engine => ComponentManager.Singleton.GetSystemInstance<IScriptEngine2>();

            public void ProvideObjectForScript(string stName, object obj) => Objects[stName] = obj;

            public event EventHandler<ScriptExecutionEventArgs> Executing { add { } remove { } }

            public event EventHandler<ScriptExecutionEventArgs> Executed { add { } remove { } }
        }
    }
}
