using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.ComposerSequenceEditor.Tests
{
    /// <summary>One test per job of 004, through the composer's module instance editor and the commands as the program loads them.</summary>
    public class JobTests
    {
        [Fact]
        public void Editor_ShowsTheStepsOfTheSequence_AndEditsAParameterInPlace()
        {
            using (var host = new Host())
            {
                ModuleInstanceEditor editor = host.Open();

                // the composer offers the sequence page for the root of a sequence and shows it
                Assert.Equal(Host.MSE_SUBEDITOR, editor.SelectedEditorFactory.SubeditorGuid);
                IModuleStepEditor mse = Host.Mse(editor);
                ISequenceStep root = mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Seq1));
                ISequenceStep step1 = mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Step1));
                ISequenceStep step2 = mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Step2));
                Assert.Equal(new[] { step1 }, root.Childs);
                Assert.Equal(new[] { step2 }, step1.Childs);
                Assert.Equal(new[] { 0, 1, 2 }, new[] { root.Y, step1.Y, step2.Y });
                Assert.True(step1.Cell.Location.Y > root.Cell.Location.Y && step2.Cell.Location.Y > step1.Cell.Location.Y);

                // the step's visible parameter is a line of its cell; a value typed there is set at the instance (undoable)
                IMSEParamCell time = step1.Cell.Cells.OfType<IMSEParamCell>().Single();
                Assert.Equal("T#1s", time.GetCurrentParamValue());
                mse.SetModuleInstanceData(time, "T#5s");
                Assert.Equal("T#5s", host.Get<IModuleInstanceObject>(host.Step1).ParameterValues.Single().Value);
                mse.SetModuleInstanceData(time, "five");
                Assert.Equal("T#5s", host.Get<IModuleInstanceObject>(host.Step1).ParameterValues.Single().Value);
                mse.UndoManager.Undo();
                Assert.Equal("T#1s", host.Get<IModuleInstanceObject>(host.Step1).ParameterValues.Single().Value);
            }
        }

        [Fact]
        public void InsertStepAfter_OffersTheFittingModules_InsertsAfterTheStep_AndIsUndone()
        {
            using (var host = new Host())
            {
                IModuleStepEditor mse = Host.Mse(host.Open());
                host.RightClick(mse, host.Step1);
                var command = ComponentManager.Singleton.CreateInstance<IListCommand>(new Guid("{1A10A0D9-DEEE-4A5B-9460-8E7B8534BD44}"));

                // only modules whose function block implements the slot's interface (not Other, not the toplevel Sequence)
                Assert.Equal(new[] { "Step" }, command.Subcommands);
                command.CreateBatchArguments(0);
                command.ExecuteBatch(new string[0]);
                Assert.Equal(new[] { "Step1", "Step", "Step2" }, host.StepNames());

                // the editor shows the new step (the composer's editor reloads its page when the instances change)
                Guid inserted = host.Steps.Modules[1].Target.InstanceGuid;
                Assert.Equal(2, mse.GetSequenceStep(host.Get<IModuleInstanceObject>(inserted)).Y);

                mse.ExecuteStandardCommandOf(Host.GUID_EDIT_UNDO);
                Assert.Equal(new[] { "Step1", "Step2" }, host.StepNames());
            }
        }

        [Fact]
        public void OnlineBreakpoint_IsSetOnTheStepOfTheLoggedInApplication()
        {
            using (var host = new Host())
            {
                var lmm = (PELTELOR.ElreVia.StandIn.LanguageModelManager)SystemInstances.LanguageModelMgr;
                CompiledApplication compiled = lmm.AddCompiledApplication(host.App, "App");
                ApplicationVariable brk = compiled.SetVariable("AC_Globals.Seq1.Step1.xBrk", TypeClass.Bool, false);
                compiled.SetVariable("AC_Globals.Seq1.Step1.xBrkAct", TypeClass.Bool, false);
                ModuleInstanceEditor editor = host.Open();
                IModuleStepEditor mse = Host.Mse(editor);
                var command = ComponentManager.Singleton.CreateInstance<IToggleCommand>(new Guid("{4BE620F9-7ED8-4B72-96A8-AA252C4C07A5}"));
                host.RightClick(mse, host.Step1);
                Assert.False(command.Enabled); // offline

                // the application the sequence generates into logs in: the editor shows it online
                var online = new OnlineApplication(host.App, Guid.Empty, null);
                ((PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr).AttachApplication(online);
                try
                {
                    Assert.True(mse.IsOnline);
                    Paint(editor);
                    host.RightClick(mse, host.Step1);
                    Assert.True(command.Enabled);
                    command.ExecuteBatch(new string[0]);
                    Assert.Equal(true, brk.Value);
                    Assert.True(command.Checked);
                }
                finally
                {
                    ((PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr).DetachApplication(host.App);
                }
            }
        }

        [Fact]
        public void OptionsPage_OfTheComposerOptions_SetsWhatTheCellsShow()
        {
            using (var host = new Host())
            {
                IModuleStepEditor mse = Host.Mse(host.Open());
                ISequenceStep step1 = mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Step1));
                Assert.NotEmpty(step1.Cell.Cells.OfType<IMSEParamCell>());

                // the composer's options show the page the extension gives
                var extension = ComposerExtensions.All.OfType<IComposerExtension5>().Single(e => e.ExtensionPrefix == "mse");
                IOptionEditor page = extension.ComposerOptionsEditor;
                using (Control control = page.CreateControl())
                {
                    var showParams = (CheckBox)control.Controls.Find("m_checkShowPar", true).Single();
                    Assert.True(showParams.Checked);
                    showParams.Checked = false;
                    string stMessage = null;
                    Control failed = null;
                    Assert.True(page.Save(control, ref stMessage, ref failed));
                    try
                    {
                        // the option changed: the open editor builds its cells again, without the parameter lines
                        step1 = mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Step1));
                        Assert.Empty(step1.Cell.Cells.OfType<IMSEParamCell>());
                    }
                    finally
                    {
                        showParams.Checked = true;
                    }
                }
            }
        }

        /// <summary>Paints the editor (the cells watch their online variables when painted).</summary>
        static void Paint(Control editor)
        {
            using (var form = new Form { Width = 800, Height = 600 })
            {
                editor.Parent?.Controls.Remove(editor);
                editor.Dock = DockStyle.Fill;
                form.Controls.Add(editor);
                form.Show();
                using (var bitmap = new System.Drawing.Bitmap(800, 600))
                    foreach (GfxControl gfx in Descendants(editor).OfType<GfxControl>())
                        gfx.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 800, 600));
                form.Controls.Remove(editor);
            }
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }

    static class SubeditorCommands
    {
        /// <summary>Runs the standard command (undo, delete, ...) in the sequence editor as the frame's edit menu does.</summary>
        public static void ExecuteStandardCommandOf(this IModuleStepEditor mse, Guid command)
        {
            ((IModuleInstanceSubeditor)mse).ExecuteStandardCommand(command);
        }
    }
}
