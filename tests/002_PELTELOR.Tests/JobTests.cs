using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator.Tests
{
    /// <summary>One test per job of 002: the composer's generation run (the host's) calls the CFC generator as the program does.</summary>
    public class JobTests
    {
        static readonly Guid CFC_GEN_GUID = new Guid("{8C48FCAD-1761-4607-8089-162E4FE23095}");

        internal static string[] Texts(ICFCElement element) => element.Texts.Cast<ICFCText>().Select(t => t.Text).ToArray();

        internal static ICFCImplementationObject Cfc(Host host, Guid pou) => (ICFCImplementationObject)host.Get<IPOUObject>(pou).Implementation;

        /// <summary>The box whose last text (its instance) is the name.</summary>
        internal static ICFCElement Box(ICFCImplementationObject cfc, string stInstance) => cfc.Items.OfType<ICFCElement>().Single(e => Texts(e).Last() == stInstance);

        internal static string GvlText(Host host, Guid app) => ((ITextVarDeclObject)host.Get<IGVLObject>(host.Path(app, "AC_CFC_Programs", "GVL_CFC_IOFBInstances")).Interface).TextDocument.Text;

        [Fact]
        public void Generate_WritesTheFolderTheProgramItsModuleCallAndTheIOCalls()
        {
            using (var host = new Host())
            {
                Guid app = host.Application("MainTask", "SlowTask");
                host.Line(app);

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                // the instance's folder in the generator's folder, the program in it, called by the task of HIGH
                Guid program = host.Path(app, "AC_CFC_Programs", "Line1_Ctrl", "Line1_Main");
                Assert.Equal("PROGRAM Line1_Main", ((ITextVarDeclObject)host.Get<IPOUObject>(program).Interface).TextDocument.Text);
                Assert.Equal(new[] { "Line1_Main" }, host.TaskCalls(app, "MainTask"));
                Assert.Empty(host.TaskCalls(app, "SlowTask"));

                // the module call (pins of the function block, its type and instance) between the IO calls
                ICFCImplementationObject cfc = Cfc(host, program);
                ICFCElement call = Box(cfc, "Line1");
                Assert.Equal(new[] { "xStart", "xRunning", "LineFB", "Line1" }, Texts(call));
                ICFCElement start = Box(cfc, "IO_Line1_0_Start");
                ICFCElement lamp = Box(cfc, "IO_Line1_0_Running");
                Assert.Equal(new[] { "xPressed", "StartButton", "IO_Line1_0_Start" }, Texts(start));
                Assert.Equal(new[] { 1, 25, 51 }, new[] { start.Bounds.X, call.Bounds.X, lamp.Bounds.X });

                // the IO function blocks' instances, and the data flow: button -> module -> lamp
                Assert.Equal("VAR_GLOBAL\n\tIO_Line1_0_Start : StartButton;\n\tIO_Line1_0_Running : Lamp;\nEND_VAR", GvlText(host, app));
                ICFCConnection[] connections = cfc.Items.OfType<ICFCConnection>().ToArray();
                Assert.Equal(2, connections.Length);
                Assert.Contains(connections, c => c.SourcePin == start.Outputs[0] && c.DestinationPin == call.Inputs[0]);
                Assert.Contains(connections, c => c.SourcePin == call.Outputs[0] && c.DestinationPin == lamp.Inputs[0]);
            }
        }

        [Fact]
        public void SettingsEditor_EditsRegeneratePins_AndARunKeepsTheCallsPinsWhenOff()
        {
            using (var host = new Host())
            {
                Guid app = host.Application("MainTask");
                host.Line(app);
                Assert.True(host.Run().Run());

                // the composer's generator configuration gets the editor from the generator factory of the extension it loaded
                IGeneratorFactory factory = ComposerExtensions.GeneratorFactories.Single(f => f.Guid == CFC_GEN_GUID);
                IGeneratorSettings settings = factory.CreateDefaultSettings();
                IGeneratorSettingsEditor editor = factory.CreateSettingsEditor();
                bool? bValid = null;
                editor.OnValidityChanged += (s, e) => bValid = e.Value;
                editor.Initialize(settings);
                Assert.True(bValid);
                var checkBox = (CheckBox)editor.Control.Controls.Find("m_cbReGenPins", true).Single();
                Assert.True(checkBox.Checked);
                checkBox.Checked = false;
                var saved = (CFCGeneratorSettings)editor.Save();
                Assert.False(saved.RegeneratePins);
                Assert.True(((CFCGeneratorSettings)settings).RegeneratePins);
                Assert.NotEqual(((IGeneratorSettings2)settings).GetGeneratorSettingsHashCode(), saved.GetGeneratorSettingsHashCode());

                // the function block gains an input: with the saved settings the existing call keeps its pins
                Guid fb = host.Path(Guid.Empty, "LineFB");
                ((ITextVarDeclObject)host.Get<IPOUObject>(fb).Interface).TextDocument.Text = Host.LINE_FB.Replace("\txStart : BOOL;\n", "\txStart : BOOL;\n\txReset : BOOL;\n");
                var run = host.Run();
                run.SetSettings(CFC_GEN_GUID, saved);
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));
                Guid program = host.Path(app, "AC_CFC_Programs", "Line1_Ctrl", "Line1_Main");
                Assert.Equal(new[] { "xStart", "xRunning", "LineFB", "Line1" }, Texts(Box(Cfc(host, program), "Line1")));
            }
        }

        [Fact]
        public void InstanceData_OverridesTheProgramsTask_AndNamesTheIOCallsInstance()
        {
            using (var host = new Host())
            {
                Guid app = host.Application("MainTask", "SlowTask");
                ModuleInstanceObject line1 = host.Line(app);

                // the instance's CFC generator data, as the composer keeps it with the instance (changed while the instance is to modify)
                var toModify = host.ObjectMgr.GetObjectToModify(host.Project, line1.InstanceGuid);
                var data = (CFCGeneratorInstanceData)((IModuleInstance)line1).GetInstanceData(CFCGeneratorExtension.PREFIX, CFCGeneratorInstanceDataFactory.INSTANCE_DATA_ID);
                data.SetProgramInstanceData("Main", "LOW", null);
                data.SetIOCallInstanceData("Start", "StartButton", null, "Button");
                host.ObjectMgr.SetObject(toModify, true, null);

                // read back (read only): kept under the upper-case id, found by any case; not to be changed now
                var stored = (ICFCGeneratorInstanceData)((IModuleInstance)line1).GetInstanceData(CFCGeneratorExtension.PREFIX, CFCGeneratorInstanceDataFactory.INSTANCE_DATA_ID);
                Assert.Equal(new[] { "MAIN" }, stored.AllCFCProgramIDs.ToArray());
                Assert.Equal("LOW", stored.GetProgramInstanceData("main").StandardCallTask);
                Assert.Throws<InvalidOperationException>(() => ((CFCGeneratorInstanceData)stored).RemoveProgramInstanceData("Main"));

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));
                // (the ids come from the instance data now: upper case, and so are the program's and the instance's names)
                Assert.Equal(new[] { "Line1_MAIN" }, host.TaskCalls(app, "SlowTask"));
                Assert.Empty(host.TaskCalls(app, "MainTask"));
                Assert.Contains("\tIO_Button_0_START : StartButton;\n", GvlText(host, app));
            }
        }
    }
}
