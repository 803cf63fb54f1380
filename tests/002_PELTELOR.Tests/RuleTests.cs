using System;
using System.Linq;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;
using static PELTELOR.ElreVia.ApplicationComposerCFCGenerator.Tests.JobTests;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator.Tests
{
    /// <summary>The rules the CFC generator's jobs rest on: its declaration checks, its generation check, mapped IOs, later runs.</summary>
    public class RuleTests
    {
        /// <summary>The part's text of the name (its resources).</summary>
        static string S(string stName) => new System.Resources.ResourceManager("PELTELOR.ElreVia.ApplicationComposerCFCGenerator.Strings", typeof(CFCGenerator).Assembly).GetString(stName);

        [Fact]
        public void Declaration_WithBothTasks_AnUnknownStandardTask_OrAnIOCallOfNoIO_IsRefused()
        {
            using (var host = new Host())
            {
                Guid app = host.Application("MainTask");
                host.Line(app, Host.LINE
                    .Replace("    StandardCallTask := HIGH;\n", "    StandardCallTask := HIGH;\n    CustomCallTask := Cyclic;\n")
                    .Replace("  SEC CreateCFCModuleCall\n", "  SEC CreateCFCProgram : Fast\n    StandardCallTask := FASTEST;\n  END_SEC\n  SEC CreateCFCModuleCall\n")
                    .Replace("CreateCFCIOCall : Running", "CreateCFCIOCall : Stop"));

                var run = host.Run();
                Assert.False(run.Run());
                string[] errors = Host.Errors(run);
                Assert.Contains(errors, e => e.EndsWith(S("DeclCheck_NotTwoCalls")));
                Assert.Contains(errors, e => e.EndsWith(S("DeclCheck_StandardTaskHML")));
                Assert.Contains(errors, e => e.EndsWith(string.Format(S("DeclCheck_NoMatchingIOID"), "Stop")));
                Assert.Equal(Guid.Empty, host.Child(app, "AC_CFC_Programs"));
            }
        }

        [Fact]
        public void Check_ProgramOfAStandardTaskTheModuleDoesNotName_FailsTheRun()
        {
            using (var host = new Host())
            {
                Guid app = host.Application("MainTask");
                host.Line(app, Host.LINE.Replace("StandardCallTask := HIGH;", "StandardCallTask := MEDIUM;"));

                var run = host.Run();
                Assert.False(run.Run());
                Assert.Contains(string.Format(S("GenCheck_NoStdTask_2"), "MEDIUM", "Main"), Host.Errors(run));
                Assert.Equal(Guid.Empty, host.Child(app, "AC_CFC_Programs"));
            }
        }

        [Fact]
        public void MappedIO_GetsNoIOCall_ButItsTargetAtTheModuleCall()
        {
            using (var host = new Host())
            {
                Guid app = host.Application("MainTask");
                ModuleInstanceObject line1 = host.Line(app);
                line1.SetIoMapping("Start", new IoVariableConnection("GVL.xButton"));
                line1.SetIoMapping("Running", new IoVoidConnection());

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));
                // a void mapping counts as unmapped: only Running gets an IO call
                Assert.Equal("VAR_GLOBAL\n\tIO_Line1_0_Running : Lamp;\nEND_VAR", GvlText(host, app));
                ICFCImplementationObject cfc = Cfc(host, host.Path(app, "AC_CFC_Programs", "Line1_Ctrl", "Line1_Main"));
                ICFCElement call = Box(cfc, "Line1");
                ICFCElement input = Box(cfc, "GVL.xButton");
                Assert.Equal(new[] { "GVL.xButton" }, Texts(input));
                Assert.Contains(cfc.Items.OfType<ICFCConnection>(), c => c.SourcePin == input.Outputs[0] && c.DestinationPin == call.Inputs[0]);
                Assert.True(input.Bounds.Right < call.Bounds.X);
            }
        }

        [Fact]
        public void NextRun_KeepsTheProgramAndItsCalls_AndRegeneratesTheCallsPins()
        {
            using (var host = new Host())
            {
                Guid app = host.Application("MainTask");
                host.Line(app);
                Assert.True(host.Run().Run());
                Guid program = host.Path(app, "AC_CFC_Programs", "Line1_Ctrl", "Line1_Main");

                Guid fb = host.Path(Guid.Empty, "LineFB");
                ((ITextVarDeclObject)host.Get<IPOUObject>(fb).Interface).TextDocument.Text = Host.LINE_FB.Replace("\txStart : BOOL;\n", "\txStart : BOOL;\n\txReset : BOOL;\n");
                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                Assert.Equal(program, host.Path(app, "AC_CFC_Programs", "Line1_Ctrl", "Line1_Main"));
                Assert.Equal(new[] { "Line1_Main" }, host.TaskCalls(app, "MainTask"));
                ICFCImplementationObject cfc = Cfc(host, program);
                Assert.Equal(3, cfc.Items.OfType<ICFCElement>().Count());
                Assert.Equal(2, cfc.Items.OfType<ICFCConnection>().Count());
                Assert.Equal(new[] { "xStart", "xReset", "xRunning", "LineFB", "Line1" }, Texts(Box(cfc, "Line1")));
                Assert.Equal("VAR_GLOBAL\n\tIO_Line1_0_Start : StartButton;\n\tIO_Line1_0_Running : Lamp;\nEND_VAR", GvlText(host, app));
            }
        }

        [Fact]
        public void NextRun_WithoutTheProgramsDeclaration_RenamesTheProgram_AndTakesItFromTheTask()
        {
            using (var host = new Host())
            {
                Guid app = host.Application("MainTask");
                host.Line(app);
                Assert.True(host.Run().Run());
                Guid program = host.Path(app, "AC_CFC_Programs", "Line1_Ctrl", "Line1_Main");

                var decl = host.Get<ModuleDeclObject>(host.Path(Guid.Empty, "Line"));
                // (its module call and IO calls go too: a module call whose program is gone makes the generator throw, see the notes)
                decl.DeclarationText = Host.LINE.Substring(0, Host.LINE.IndexOf("  SEC CreateCFCProgram")) + "END_SEC\n";
                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                // the user may have wired it: it stays, under a name no generated program takes, called by no task
                Assert.Equal("Line1_Main_1", host.Name(program));
                Assert.Empty(host.TaskCalls(app, "MainTask"));
            }
        }
    }
}
