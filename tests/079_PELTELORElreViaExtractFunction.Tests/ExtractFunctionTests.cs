using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ExtractFunction.Dialog;
using Xunit;

namespace PELTELOR.ElreVia.ExtractFunction.Tests
{
    public class ExtractFunctionTests
    {
        const string PROGRAM = "PROGRAM PLC_PRG\nVAR\n\ta : INT;\n\tb : INT;\n\tc : INT;\nEND_VAR";
        const string CODE = "a := 1;\nb := a + 2;\nc := b * 2;\na := c;";

        /// <summary>The job "refactor extractfunction": two statements of a program become a function (the value read
        /// before them an input, the values read after them outputs) and a call in their place.</summary>
        [Fact]
        public void Batch_ExtractsTheStatementsIntoAFunction_AndCallsIt()
        {
            var host = new Host(PROGRAM, CODE);
            Host.WhenOpens<ExtractFunctionDialog>(dialog => Host.Find<Button>(dialog, "btnOK").PerformClick());

            Host.BatchCommand.ExecuteBatch(host.Selection("b := a + 2;\nc := b * 2;"));

            System.Guid extracted = host.Others.Single();
            Assert.Equal("a := 1;\nNewFunction(a := a, b => b, c => c);\na := c;", host.CodeText(host.Pou));
            Assert.Equal("FUNCTION NewFunction : INT\nVAR_INPUT\n\ta : INT;\nEND_VAR\nVAR_OUTPUT\n\tb : INT;\n\tc : INT;\nEND_VAR\n", host.DeclarationText(extracted));
            Assert.Equal("b := a + 2;\nc := b * 2;", host.CodeText(extracted));
        }

        /// <summary>Statements of a function block's method become a new method of the function block, called in their place; the
        /// name of a method the function block has already is refused.</summary>
        [Fact]
        public void Batch_ExtractsStatementsOfAMethodIntoANewMethodOfItsFunctionBlock()
        {
            var host = new Host("FUNCTION_BLOCK FB_Scale\nVAR\n\tk : INT;\nEND_VAR", "");
            System.Guid method = host.AddMethod("METHOD Calc : INT\nVAR\n\ta : INT;\n\tb : INT;\n\tc : INT;\nEND_VAR", CODE);
            bool takenNameAccepted = true;
            Host.WhenOpens<ExtractFunctionDialog>(dialog =>
            {
                var name = Host.Find<TextBox>(dialog, "txtNewName");
                name.Text = "Calc";
                takenNameAccepted = Host.Find<Button>(dialog, "btnOK").Enabled;
                name.Text = "NewMethod";
                Host.Find<Button>(dialog, "btnOK").PerformClick();
            });

            Host.BatchCommand.ExecuteBatch(host.Selection("b := a + 2;\nc := b * 2;", method));

            Assert.False(takenNameAccepted);
            System.Guid extracted = Host.ObjectMgr.GetObjectToRead(host.ProjectHandle, host.Pou).SubObjectGuids.Single(g => g != method);
            Assert.StartsWith("METHOD NewMethod : INT\nVAR_INPUT\n\ta : INT;", host.DeclarationText(extracted));
            Assert.Equal("b := a + 2;\nc := b * 2;\nNewMethod := c;", host.CodeText(extracted));
            Assert.Equal("a := 1;\nc := NewMethod(a := a);\na := c;", host.CodeText(method));
        }

        /// <summary>The main window lists the command in its refactoring menu; with no text editor focused it is disabled
        /// (and shown in no context menu).</summary>
        [Fact]
        public void MainWindow_ListsTheCommand_DisabledWithoutAFocusedEditor()
        {
            new Host(PROGRAM, CODE);
            var frame = ComponentManager.Singleton.CreateInstance<IFrame>(new System.Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}"));
            using (Form form = frame.Form)
            {
                ToolStripMenuItem menu = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == "Refactoring");

                Assert.Contains("Extract Function...", menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            }
            Assert.False(Host.BatchCommand.Enabled);
            Assert.False(Host.BatchCommand.IsVisible(true));
        }
    }
}
