using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.ExtractFunction.Dialog;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.StaticAnalysis;
using Xunit;

namespace PELTELOR.ElreVia.ExtractFunction.Tests
{
    public class DialogTests
    {
        const string PROGRAM = "PROGRAM PLC_PRG\nVAR\n\ta : INT;\n\tb : INT;\n\tc : INT;\nEND_VAR";
        const string CODE = "a := 1;\nb := a + 2;\nc := b * 2;\na := c;";

        static string Preview(ExtractFunctionDialog dialog, string stEditor) =>
            ((ISTSnippetEditor)((IIECTextEditor)Host.Find<Control>(dialog, stEditor)).Editor).STContent;

        /// <summary>The job "extract-function dialog": the name typed and the return value chosen show in the previews of
        /// the function and of the call, and OK extracts so.</summary>
        [Fact]
        public void NameAndReturnValueChosen_ShowInThePreviews_AndOkExtractsSo()
        {
            var host = new Host(PROGRAM, CODE);
            string stFunction = null, stCaller = null;
            Host.WhenOpens<ExtractFunctionDialog>(dialog =>
            {
                Host.Find<TextBox>(dialog, "txtNewName").Text = "Scale";
                Host.Find<ComboBox>(dialog, "combo_OutputParameter").SelectedItem = "c";
                stFunction = Preview(dialog, "txt_Callee");
                stCaller = Preview(dialog, "txt_Caller");
                Host.Find<Button>(dialog, "btnOK").PerformClick();
            });

            host.Command.ExecuteBatch(host.Selection("b := a + 2;\nc := b * 2;"));

            Assert.Equal("FUNCTION Scale : INT\nVAR_INPUT\n\ta : INT;\nEND_VAR\nVAR_OUTPUT\n\tb : INT;\nEND_VAR\nVAR\n\tc : INT;\nEND_VAR\n\n"
                + "b := a + 2;\nc := b * 2;\nScale := c;", stFunction);
            Assert.Equal("a := 1;\nc := Scale(a := a, b => b);\na := c;", stCaller);
            Assert.Equal(stCaller, host.CodeText(host.Pou));
            Assert.Equal("b := a + 2;\nc := b * 2;\nScale := c;", host.CodeText(host.Others.Single()));
        }

        /// <summary>A name that is no identifier, or that a POU has already, disables OK; a free one enables it again.
        /// Cancel changes nothing.</summary>
        [Fact]
        public void InvalidOrTakenName_DisablesOk_AndCancelChangesNothing()
        {
            var host = new Host(PROGRAM, CODE);
            var enabled = new bool[3];
            Host.WhenOpens<ExtractFunctionDialog>(dialog =>
            {
                var name = Host.Find<TextBox>(dialog, "txtNewName");
                var ok = Host.Find<Button>(dialog, "btnOK");
                name.Text = "1st";
                enabled[0] = ok.Enabled;
                name.Text = "PLC_PRG";
                enabled[1] = ok.Enabled;
                name.Text = "Scale";
                enabled[2] = ok.Enabled;
                Host.Find<Button>(dialog, "btnChancel").PerformClick();
            });

            host.Command.ExecuteBatch(host.Selection("b := a + 2;"));

            Assert.Equal(new[] { false, false, true }, enabled);
            Assert.Equal(CODE, host.CodeText(host.Pou));
            Assert.Empty(host.Others);
        }
    }
}
