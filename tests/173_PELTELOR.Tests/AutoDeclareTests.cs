using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace PELTELOR.ElreVia.AutoDeclare.Tests
{
    public class AutoDeclareTests
    {
        static IAutoDeclareService5 Service => ComponentManager.Singleton.CreateInstance<IAutoDeclareService5>(Host.GUID_SERVICE);

        /// <summary>The job "auto-declare service": the unknown identifier of the text is offered with the type its assignment
        /// gives, in the POU; OK declares it there.</summary>
        [Fact]
        public void Service_DeclaresTheUnknownIdentifier_WithTheTypeOfItsAssignment_InThePou()
        {
            var host = new Host();
            string stName = null, stType = null, stObject = null;
            Host.WhenDialogOpens(dialog =>
            {
                stName = Host.Find<TextBox>(dialog, "_tbName").Text;
                stType = Host.Find<TextBox>(dialog, "_tbType").Text;
                stObject = Host.Find<ComboBox>(dialog, "_cbObject").Text;
                Host.Find<TextBox>(dialog, "_tbInitValue").Text = "5";
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            });

            IAutoDeclare[] declared = Service.Invoke2(host.ProjectHandle, host.PlcPrg, "nSpeed := nCounter;", true, null, null);

            Assert.Equal(new[] { "nSpeed", "INT", "PLC_PRG" }, new[] { stName, stType, stObject });
            Assert.Equal("nSpeed", declared.Single().Name);
            Assert.Equal("PROGRAM PLC_PRG\nVAR\n\tnCounter : INT;\n\tnSpeed : INT := 5;\nEND_VAR", host.Declaration(host.PlcPrg));
        }

        /// <summary>The job's dry run: the dialog (with the caller's title) only describes the declaration; nothing is declared.</summary>
        [Fact]
        public void DryRun_DescribesTheDeclaration_AndDeclaresNothing()
        {
            var host = new Host();
            string stTitle = null;
            Host.WhenDialogOpens(dialog =>
            {
                stTitle = dialog.Text;
                Host.Find<ComboBox>(dialog, "_cbScope").SelectedItem = VarDeclarationScope.Output;
                Host.Find<TextBox>(dialog, "_tbName").Text = "bDone";
                Host.Find<TextBox>(dialog, "_tbType").Text = "BOOL";
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            });

            IVarDeclaration declaration = Service.InvokeDryRun(host.ProjectHandle, host.PlcPrg, null, " Declare output ");

            Assert.Equal("Declare output", stTitle);
            Assert.Equal(new object[] { VarDeclarationScope.Output, "bDone", "BOOL" }, new object[] { declaration.Scope, declaration.Name, declaration.Type });
            Assert.Equal("PROGRAM PLC_PRG\nVAR\n\tnCounter : INT;\nEND_VAR", host.Declaration(host.PlcPrg));
        }

        /// <summary>A global scope lists the global variable lists as the objects; the variable goes into the one chosen.</summary>
        [Fact]
        public void GlobalScope_ListsTheGlobalVariableLists_AndDeclaresInTheChosenOne()
        {
            var host = new Host();
            string[] objects = null;
            Host.WhenDialogOpens(dialog =>
            {
                Host.Find<ComboBox>(dialog, "_cbScope").SelectedItem = VarDeclarationScope.Global;
                var cbObject = Host.Find<ComboBox>(dialog, "_cbObject");
                objects = cbObject.Items.Cast<object>().Select(o => o.ToString()).ToArray();
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            });

            Service.Invoke2(host.ProjectHandle, host.PlcPrg, "bAlarm := TRUE;", true, null, null);

            Assert.Equal(new[] { "GVL" }, objects);
            Assert.Equal("VAR_GLOBAL\n\tgStart : BOOL;\n\tbAlarm : BOOL;\nEND_VAR", host.Declaration(host.Gvl));
            Assert.DoesNotContain("bAlarm", host.Declaration(host.PlcPrg));
        }

        /// <summary>A wrong name is refused: the dialog stays open with the error and nothing is declared; cancelled, the call gives
        /// no declarations.</summary>
        [Fact]
        public void WrongName_KeepsTheDialogOpenWithTheError_AndCancelDeclaresNothing()
        {
            var host = new Host();
            string stError = null;
            bool bStillOpen = false;
            Host.WhenDialogOpens(dialog =>
            {
                Host.Find<TextBox>(dialog, "_tbName").Text = "1st";
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
                bStillOpen = dialog.Visible;
                stError = Host.Find<Label>(dialog, "_lblError").Text;
                Host.Find<Button>(dialog, "_btnCancel").PerformClick();
            });

            IAutoDeclare[] declared = Service.Invoke2(host.ProjectHandle, host.PlcPrg, "x := 1;", true, null, null);

            Assert.True(bStillOpen);
            Assert.Contains("1st", stError);
            Assert.Null(declared);
            Assert.Equal("PROGRAM PLC_PRG\nVAR\n\tnCounter : INT;\nEND_VAR", host.Declaration(host.PlcPrg));
        }

        /// <summary>Each unknown identifier gets its own dialog (known ones, members, calls and key words none); a text with
        /// nothing unknown opens none.</summary>
        [Fact]
        public void EachUnknownIdentifierGetsADialog_AndAKnownTextNone()
        {
            var host = new Host();
            var offered = new List<string>();
            IAutoDeclare[] declared, none;
            using (Host.WhenDialogsOpen(10, dialog =>
            {
                offered.Add(Host.Find<TextBox>(dialog, "_tbName").Text + ":" + Host.Find<TextBox>(dialog, "_tbType").Text);
                Host.Find<TextBox>(dialog, "_tbType").Text = "INT";
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            }))
            {
                declared = Service.Invoke2(host.ProjectHandle, host.PlcPrg, "IF gStart THEN a := 1.5; fb.bOn := TRUE; F(b); END_IF; c := gStart;", true, null, null);
                none = Service.Invoke2(host.ProjectHandle, host.PlcPrg, "nCounter := nCounter + 1;", false, null, null);
            }

            Assert.Equal(new[] { "a:REAL", "fb:", "b:", "c:BOOL" }, offered);
            Assert.Equal(new[] { "a", "fb", "b", "c" }, declared.Select(d => d.Name));
            Assert.Null(none);
        }

        /// <summary>The job "refactoring definer": the definer (by its type guid) offers adding/removing and renaming variables in
        /// the auto-declare context; without a refactoring service an input is declared directly.</summary>
        [Fact]
        public void RefactoringDefiner_OffersItsOperations_AndWithoutRefactoringAnInputIsDeclaredDirectly()
        {
            var host = new Host();
            var definer = ComponentManager.Singleton.CreateInstance<IAutomaticRefactoringOperationDefiner>(new Guid("{e4ab0975-5ffc-4164-af12-d2d7a3e5ba39}"));
            bool bRefactoringOffered = true;
            Host.WhenDialogOpens(dialog =>
            {
                Host.Find<ComboBox>(dialog, "_cbScope").SelectedItem = VarDeclarationScope.Input;
                bRefactoringOffered = Host.Find<CheckBox>(dialog, "_chkRefactoring").Checked;
                Host.Find<Button>(dialog, "_btnOK").PerformClick();
            });

            Service.Invoke2(host.ProjectHandle, host.PlcPrg, "nLimit := nCounter;", true, null, null);

            var context = new Guid("{7EE2F968-962F-40AA-9698-18718AFEC41C}");
            Assert.Equal(new[] { new Guid("{593FBCFF-4939-4CAB-B5EE-DAB377B884A6}"), new Guid("{0A695B9E-82A0-4756-8DE3-714931EE2CF1}") },
                definer.AvailableOperations.Where(p => p.Key == context).Select(p => p.Value));
            Assert.Empty(definer.DefinedContexts);
            Assert.False(bRefactoringOffered);
            Assert.Equal("PROGRAM PLC_PRG\nVAR\n\tnCounter : INT;\nEND_VAR\nVAR_INPUT\n\tnLimit : INT;\nEND_VAR\n", host.Declaration(host.PlcPrg));
        }

        /// <summary>The job "instance-name proposals": the type's name with the first index no variable of it uses.</summary>
        [Fact]
        public void InstanceNameProposal_IsTheTypeNameWithTheFirstFreeIndex()
        {
            var host = new Host("PROGRAM PLC_PRG\nVAR\n\tFB_Motor_0 : FB_Motor;\n\tfb_motor_2 : FB_Motor;\nEND_VAR");
            var provider = ComponentManager.Singleton.CreateInstance<IAutoNameServiceProvider>(new Guid("{7D4E44DB-A645-453F-B444-6B8B29A12843}"));

            Assert.Equal("FB_Motor_1", provider.AutoNameSerice.GetNameProposal(host.ProjectHandle, host.PlcPrg, "FB_Motor"));
            Assert.Equal("NoSuchType_0", provider.AutoNameSerice.GetNameProposal(host.ProjectHandle, host.PlcPrg, "NoSuchType"));
        }
    }
}
