using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using Xunit;

namespace PELTELOR.ElreVia.BrowserCommands.Tests
{
    /// <summary>A go-to command of this test plug-in, built on the part's base class: valid where an expression is selected.</summary>
    [TypeGuid("{93D6A2F8-1B7C-4E05-8C3A-5F0E2D9B6A71}")]
    public class TestGoToCommand : AbstractGoToCommand, IStandardCommand
    {
        public static readonly string[] BATCH_COMMAND = { "browse", "testgoto" };

        public string Name => "Go To (test)";
        public override string Description => Name;
        public override Icon SmallIcon => null;
        public string[] BatchCommand => BATCH_COMMAND;

        protected override bool CurrentSelectionIsValid()
        {
            GetSelection(out IExpression6 exp, out string stExpression, out Guid objectGuid, out IPreCompileContext pcc, out string stInstancePath);
            return exp != null;
        }

        protected override void OnOnlineVarRefTempVarChanged(IOnlineVarRef onlineVarRef)
        {
        }

        public void ExecuteBatch(string[] arguments)
        {
            if (!ExecuteBatchPreprocessingChecks(BATCH_COMMAND, arguments))
                throw new InvalidOperationException("preconditions not met");
        }
    }

    public class AbstractGoToCommandTests
    {
        static (IEngine Engine, TestGoToCommand Command) Start()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            if (engine.Projects.PrimaryProject == null)
                engine.Projects.CreateProject("/tmp/100test.project", true);
            return (engine, (TestGoToCommand)engine.CommandManager.GetBatchCommand(TestGoToCommand.BATCH_COMMAND));
        }

        [Fact]
        public void BatchRun_RefusesArgumentsAndARunWithoutMainWindow()
        {
            var (engine, command) = Start();
            engine.Frame = null;

            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
            Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(new string[0]));
        }

        [Fact]
        public void ContextMenu_WithoutLoggedInApplication_HidesTheCommand()
        {
            var (engine, command) = Start();

            Assert.False(command.IsVisible(true));
        }
    }
}
