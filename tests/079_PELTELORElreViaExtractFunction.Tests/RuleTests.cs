using System.Linq;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

namespace PELTELOR.ElreVia.ExtractFunction.Tests
{
    public class RuleTests
    {
        const string PROGRAM = "PROGRAM PLC_PRG\nVAR\n\ti : INT;\n\tn : INT;\n\tb : BOOL;\nEND_VAR\nVAR_TEMP\n\tt : INT;\nEND_VAR";

        static IExtractionValidationResult Validate(Host host, string stSelected) =>
            ExtractionPerformer.ValidateAndChooseExtraction(host.ProjectHandle, host.PreCompileContext, host.Pou, host.Range(stSelected));

        /// <summary>Control that would leave the extracted statements is refused: RETURN, EXIT outside a selected loop, JMP
        /// to a label outside; so is a selection of no statement (a comment).</summary>
        [Theory]
        [InlineData("IF b THEN\n\tRETURN;\nEND_IF", "jump")]
        [InlineData("n := n + 1;\n\tEXIT;", "jump")]
        [InlineData("n := 0;\nJMP done;", "jump")]
        [InlineData("(* count *)", "no statement")]
        public void SelectionLeavingTheStatementsOrWithoutStatement_IsRefused(string stSelected, string stMessage)
        {
            var host = new Host(PROGRAM, "WHILE i < 10 DO\n\ti := i + 1;\n\t(* count *)\n\tn := n + 1;\n\tEXIT;\nEND_WHILE\nIF b THEN\n\tRETURN;\nEND_IF\n"
                + "n := 0;\nJMP done;\ndone:\nb := FALSE;");

            var failed = Assert.IsType<ExtractionValidationResult_Failed>(Validate(host, stSelected));

            Assert.Contains(stMessage, failed.LocalicedMessage);
        }

        /// <summary>EXIT inside a loop that is selected whole stays inside: accepted, the loop is the statement; a selection
        /// of part of a statement grows to the whole statement.</summary>
        [Fact]
        public void ExitInASelectedLoop_IsAccepted_AndAPartialSelectionGrowsToTheStatement()
        {
            var host = new Host(PROGRAM, "n := 0;\nWHILE i < 10 DO\n\ti := i + 1;\n\tEXIT;\nEND_WHILE\nn := i * 2;");

            var loop = Assert.IsType<ExtractionValidationResult_Okay>(Validate(host, "WHILE i < 10 DO\n\ti := i + 1;\n\tEXIT;\nEND_WHILE"));
            var partial = Assert.IsType<ExtractionValidationResult_Okay>(Validate(host, "i * 2"));

            Assert.IsAssignableFrom<Core.LanguageModel.IWhileStatement>(loop.SelectedStatements.Single());
            Assert.Equal("n := i * 2;", host.TextOf(partial.UpdatedSelection));
        }

        /// <summary>The parameters follow the data flow: a value set before the statements comes in, one read after them
        /// goes out (a single one names the function as its getter), a temporary only used inside stays local.</summary>
        [Fact]
        public void Parameters_FollowTheDataFlow()
        {
            var host = new Host(PROGRAM, "i := 3;\nt := i * 2;\nn := t + 1;\nb := n > 5;");

            ExtractFunctionConfiguration config = host.Command.CreateConfiguration(host.ProjectHandle, host.PreCompileContext, host.Pou, host.Range("t := i * 2;\nn := t + 1;"));

            Assert.Equal("Getn", config.NewName);
            Assert.Equal(new[] { "i:" + Core.LanguageModel.AccessFlag.In, "n:" + Core.LanguageModel.AccessFlag.Out, "t:" + Core.LanguageModel.AccessFlag.None },
                config.Parameters.Select(p => p.Variable + ":" + p.Access));
        }
    }
}
