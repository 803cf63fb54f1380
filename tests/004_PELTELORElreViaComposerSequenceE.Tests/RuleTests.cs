using System;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

namespace PELTELOR.ElreVia.ComposerSequenceEditor.Tests
{
    /// <summary>The rules the jobs of 004 rest on: the checks of the mse.Sequence section, deleting, references, positions.</summary>
    public class RuleTests
    {
        [Theory]
        [InlineData("Step := TRUE;\n Root := TRUE;", "Only one of Branch, Parallel, Step and Root may be set.")]
        [InlineData("VisibleParams := [Time];", "One of Branch, Parallel, Step and Root must be set.")]
        [InlineData("Step := TRUE;\n OnlineBreakpointVar := xBrk;", "OnlineBreakpointVar and OnlineBreakpointActiveVar must be set together.")]
        [InlineData("Step := TRUE;\n VisibleParams := [Speed];", "The parameter 'Speed' is not declared in the section std.Parameters.")]
        [InlineData("Step := TRUE;\n VisibleRefs := [Steps];", "The slot 'Steps' is not declared in the section std.Slots as a slot of that kind.")]
        public void SequenceSection_OfAModule_IsChecked(string stSequence, string stError)
        {
            using (var host = new Host())
            {
                host.Module("MODULE Bad IMPLEMENTED_BY FB_Step\n"
                    + "SEC std.Parameters\n SEC Param : Time\n  Variable := tTime;\n END_SEC\nEND_SEC\n"
                    + "SEC std.Slots\n SEC Slot : Steps\n  Variable := iNext;\n  Ownership := SUBMODULE;\n END_SEC\nEND_SEC\n"
                    + "SEC mse.Sequence\n " + stSequence + "\nEND_SEC\n");

                var module = (Module)host.Repository.Find("Bad");

                Assert.Equal(new[] { stError }, module.Messages.Where(m => m.Severity == ELogSeverity.Error).Select(m => m.Message).ToArray());
                Assert.Empty(((Module)host.Repository.Find("Step")).Messages);
            }
        }

        [Fact]
        public void Delete_KeepsTheRoot_RemovesAStep_AndUndoPutsItBackInPlace()
        {
            using (var host = new Host())
            {
                ModuleInstanceEditor editor = host.Open();
                IModuleStepEditor mse = Host.Mse(editor);
                GfxControl gfx = mse.MSEGfxControl.GfxControl;

                gfx.SelectCell((GfxCell)mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Seq1)).Cell, false);
                editor.ExecuteStandardCommand(Host.GUID_EDIT_DELETE);
                Assert.True(host.ObjectMgr.ExistsObject(host.Project, host.Seq1));

                gfx.SelectCell((GfxCell)mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Step1)).Cell, false);
                editor.ExecuteStandardCommand(Host.GUID_EDIT_DELETE);
                Assert.Equal(new[] { "Step2" }, host.StepNames());

                editor.ExecuteStandardCommand(Host.GUID_EDIT_UNDO);
                Assert.Equal(new[] { "Step1", "Step2" }, host.StepNames());
                Assert.Equal(host.Step1, host.Steps.Modules[0].Target.InstanceGuid);
            }
        }

        [Fact]
        public void SetReference_OffersTheFittingInstances_AndAReplacedReferenceIsUndoneInOneStep()
        {
            using (var host = new Host())
            {
                IModuleStepEditor mse = Host.Mse(host.Open());
                var command = ComponentManager.Singleton.CreateInstance<IListCommand>(new Guid("{9732EA69-46EC-47A9-807E-C952D98426F6}"));
                IMSECell step1 = mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Step1)).Cell;
                mse.MSEGfxControl.RightClickedCell = (GfxCell)step1.Cells.OfType<IMSERefCell>().Single();

                // instances whose function block implements the slot's interface (the steps, not the sequence)
                Assert.Equal(new[] { "Seq1.Step1", "Seq1.Step2" }, command.Subcommands);
                command.CreateBatchArguments(1);
                command.ExecuteBatch(new string[0]);
                IModuleSlotObject next = host.Get<IModuleInstanceObject>(host.Step1).Slots.OfType<IModuleSlotObject>().Single();
                Assert.Equal(host.Step2, next.Modules.Single().Target.InstanceGuid);

                // the reference's line now names the target (no longer offered); replacing it removes the old reference
                step1 = mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Step1)).Cell;
                mse.MSEGfxControl.RightClickedCell = (GfxCell)step1.Cells.OfType<IMSERefCell>().Single(c => c.Reference != null);
                Assert.Equal(new[] { "Seq1.Step1" }, command.Subcommands);
                command.CreateBatchArguments(0);
                command.ExecuteBatch(new string[0]);
                Assert.Equal(host.Step1, next.Modules.Single().Target.InstanceGuid);

                mse.UndoManager.Undo();
                Assert.Equal(host.Step2, next.Modules.Single().Target.InstanceGuid);
            }
        }

        [Fact]
        public void Selection_IsTheColumnAndRowOfTheStep()
        {
            using (var host = new Host())
            {
                var subeditor = (IModuleInstanceSubeditor)Host.Mse(host.Open());
                IModuleStepEditor mse = (IModuleStepEditor)subeditor;

                subeditor.Select((0u << 12) + 2u, 1);
                Assert.Same(mse.GetSequenceStep(host.Get<IModuleInstanceObject>(host.Step2)).Cell, mse.SelectedCells.Single());
                uint uiPosition;
                int nLength;
                subeditor.GetSelection(out uiPosition, out nLength);
                Assert.Equal(2u, uiPosition);
                Assert.Equal(1, nLength);
            }
        }
    }
}
