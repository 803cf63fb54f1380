using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using Xunit;

namespace PELTELOR.ElreVia.ScriptDriverSystem.Tests
{
    [TypeGuid("{0D7E3A51-6B28-4C94-A1F3-58E2B7C90D14}")]
    public class TestCategory : IMessageCategory
    {
        public string Text => "Test messages";
        public Icon Icon => null;
    }

    [TypeGuid("{7A41C2E8-0B5D-4F36-9E87-2C1D6B3A5F90}")]
    public class GreetCommand : ICommand
    {
        internal static readonly List<string[]> Runs = new List<string[]>();
        public Guid Category => Guid.Empty;
        public string Name => "Greet";
        public string Description => "Greets";
        public string ToolTipText => null;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "test", "greet" };
        public string[] CreateBatchArguments() => new string[0];
        public void ExecuteBatch(string[] arguments) => Runs.Add(arguments);
        public void AddedToUI() { }
        public void RemovedFromUI() { }
    }

    /// <summary>A list command (the host's command manager holds it in a wrapper of its own).</summary>
    [TypeGuid("{35ACB71C-CB39-40C4-980F-7320FEE0E750}")]
    public class ViewsCommand : IListCommand
    {
        internal static readonly List<string[]> Runs = new List<string[]>();
        public string[] Subcommands => new[] { "Messages", "Properties" };
        public string[] CreateBatchArguments(int nIndex) => new[] { Subcommands[nIndex] };
        public string Name => "Views";
        public Guid Category => Guid.Empty;
        public bool Enabled => true;
        public bool IsVisible(bool bContextMenu) => true;
        public void AddedToUI() { }
        public void RemovedFromUI() { }
        public void ExecuteBatch(params string[] arguments) => Runs.Add(arguments);
        public string Description => "Opens a view";
        public string ToolTipText => null;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "test", "views" };
    }

    /// <summary>A standard command that <see cref="SaveCopyCustomization"/> changes (its other members are the greet command's).</summary>
    [TypeGuid("{F14D92C7-F6DE-4B28-B918-906D40EDDCB5}")]
    public class SaveCommand : GreetCommand, IStandardCommand
    {
        public bool Enabled => true;
        public bool IsVisible(bool bContextMenu) => true;
    }

    [TypeGuid("{3F6F3F99-03B5-466D-83CF-85A441C13648}")]
    public class SaveCopyCustomization : ICustomizedStandardCommand
    {
        public Guid OriginalCommandGuid => new Guid("{F14D92C7-F6DE-4B28-B918-906D40EDDCB5}");
        public Guid GetCategory(ICommand originalCommand) => originalCommand.Category;
        public string GetName(ICommand originalCommand) => "Save a copy";
        public string GetDescription(ICommand originalCommand) => originalCommand.Description;
        public string GetToolTipText(ICommand originalCommand) => null;
        public Icon GetSmallIcon(ICommand originalCommand) => null;
        public Icon GetLargeIcon(ICommand originalCommand) => null;
        public string[] GetBatchCommand(ICommand originalCommand) => new[] { "test", "save" };
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand) => new string[0];
        public void ExecuteBatch(string[] arguments, ICommand originalCommand) { }
        public void AddedToUI(ICommand originalCommand) { }
        public void RemovedFromUI(ICommand originalCommand) { }
        public bool GetEnabled(ICommand originalCommand) => true;
        public bool IsVisible(bool bContextMenu, ICommand originalCommand) => true;
    }

    /// <summary>The "system" object as the script executor gets it from the driver the host creates by guid.</summary>
    public class ScriptDriverSystemTests
    {
        class Message : IMessage
        {
            public Message(string text) { Text = text; }
            public string Text { get; }
            public Severity Severity => Severity.Information;
            public int ProjectHandle => -1;
            public Guid ObjectGuid => Guid.Empty;
            public long Position => 0;
            public short PositionOffset => 0;
            public short Length => 0;
        }

        class Engine : IScriptEngine
        {
            public object PrepareType(Type type) => type;
            public IDictionary<object, object> CreatePythonDictionary() => new Dictionary<object, object>();
            public IList<object> CreatePythonTuple(params object[] items) => items;
            public IList<object> CreatePythonTuple(IEnumerable<object> items) => items.ToArray();
        }

        class Executor : IScriptExecutor4
        {
            internal readonly Dictionary<string, object> Objects = new Dictionary<string, object>();
            public IScriptEngine Engine { get; } = new Engine();
            public void ProvideObjectForScript(string stName, object obj) => Objects.Add(stName, obj);
            public event EventHandler<ScriptExecutionEventArgs> Executing;
            public event EventHandler<ScriptExecutionEventArgs> Executed;
            public bool TraceActive { get; set; }
            public IMessageCategory ScriptMessageCategory { get; } = new TestCategory();
            public void AddScriptMessage(Severity severity, string stMessage) { }
            public void AddScriptMessage(Severity severity, string stMessage, int nProjectHandle, Guid objectGuid, long lPosition, short sLength) { }
            public IProgressCallback CurrentProgressCallback => null;
            public bool AbortAutocheck { get; set; }
            public Func<IProgressCallback> ProgressCallbackFactory { get; set; }
            public Func<IProgressCallback> DefaultProgressCallbackFactory => () => null;

            internal void Run(Action script)
            {
                var args = new ScriptExecutionEventArgs();
                Executing?.Invoke(this, args);
                try { script(); }
                finally { Executed?.Invoke(this, args); }
            }
        }

        /// <summary>The program's message service: answers every prompt with a fixed choice, records the rest.</summary>
        class ProgramMessageService : IMessageService4
        {
            internal readonly List<string> Shown = new List<string>();
            public void Error(string stMessage) => Shown.Add(stMessage);
            public void Warning(string stMessage) => Shown.Add(stMessage);
            public void Information(string stMessage) => Shown.Add(stMessage);
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Shown.Add(stMessage); return PromptResult.Cancel; }
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = new bool[items.Length]; return Prompt(stMessage, choice, defaultResult); }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => Prompt(stMessage, choice, defaultResult);
            public void ResetStoredResult(string stStoredResultKey) { }
            public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);
            public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);
            public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
            public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments) { Shown.Add(stMessage); return options.Length - 1; }
        }

        static readonly ProgramMessageService s_programService = new ProgramMessageService();

        static ScriptDriverSystemTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            ((IEngine2)SystemInstances.Engine).SetMessageService(s_programService);
        }

        static ISystem5 LoadSystem(out Executor executor)
        {
            var driver = ComponentManager.Singleton.CreateInstance<IScriptDriver>(ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IScriptDriver).FullName).Single());
            executor = new Executor();
            driver.OnDriverLoad(executor);
            Assert.Same(typeof(Severity), executor.Objects["Severity"]);
            return (ISystem5)executor.Objects["system"];
        }

        [Fact]
        public void ScriptReadsAndClearsTheMessagesOfACategoryByItsGuid()
        {
            ISystem5 system = LoadSystem(out Executor executor);
            var storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
            var category = new TestCategory();
            storage.AddMessage(category, new Message("first"));
            storage.AddMessage(category, new Message("second"));

            executor.Run(() =>
            {
                Assert.Equal(new[] { "first", "second" }, system.get_messages("{0D7E3A51-6B28-4C94-A1F3-58E2B7C90D14}"));
                system.clear_messages(new Guid("{0D7E3A51-6B28-4C94-A1F3-58E2B7C90D14}"));
                Assert.Empty(system.get_messages(new Guid("{0D7E3A51-6B28-4C94-A1F3-58E2B7C90D14}")));
                // A category that no message storage holds has no messages.
                Assert.Empty(system.get_messages(Guid.NewGuid()));
            });
        }

        [Fact]
        public void ScriptAnswersTheProgramsPromptsWhileItRuns()
        {
            ISystem5 system = LoadSystem(out Executor executor);
            system.prompt_handling = PromptHandling.process_simple_prompts;
            system.prompt_answers["Overwrite the file?"] = "Yes";

            executor.Run(() =>
            {
                IMessageService service = SystemInstances.Engine.MessageService;
                Assert.Equal(PromptResult.Yes, service.Prompt("Overwrite the file?", PromptChoice.YesNo, PromptResult.No));
                Assert.Equal(PromptResult.No, service.Prompt("Delete it?", PromptChoice.YesNo, PromptResult.No));
            });

            Assert.Same(s_programService, SystemInstances.Engine.MessageService);
            Assert.DoesNotContain("Overwrite the file?", s_programService.Shown);
        }

        [Fact]
        public void PromptHandlingRejectsUnknownFlags()
        {
            ISystem5 system = LoadSystem(out _);
            Assert.Throws<ArgumentException>(() => system.prompt_handling = (PromptHandling)32);
        }

        [Fact]
        public void ScriptFindsACommandByItsWordsOrItsGuidAndRunsIt()
        {
            ISystem5 system = LoadSystem(out Executor executor);

            executor.Run(() =>
            {
                IScriptCommand command = system.commands["test", "greet"];
                Assert.Equal("Greet", command.name);
                Assert.Same(command, system.commands["{7A41C2E8-0B5D-4F36-9E87-2C1D6B3A5F90}"]);
                Assert.Throws<KeyNotFoundException>(() => system.commands["no", "such"]);
                command.execute("world");
            });

            Assert.Equal(new[] { "world" }, GreetCommand.Runs.Single());
        }

        [Fact]
        public void ScriptListsTheCommandsUnderTheGuidsOfTheCommandsTheHostWraps()
        {
            ISystem5 system = LoadSystem(out Executor executor);

            executor.Run(() =>
            {
                Assert.Equal(SystemInstances.Engine.CommandManager.Commands.Length, system.commands.Count());
                IScriptCommand views = system.commands["test", "views"];
                Assert.Equal(new Guid("{35ACB71C-CB39-40C4-980F-7320FEE0E750}"), views.guid);
                IScriptCommand save = system.commands["test", "save"];
                Assert.Equal("Save a copy", save.name);
                Assert.Equal(new Guid("{F14D92C7-F6DE-4B28-B918-906D40EDDCB5}"), save.guid);
                views.execute("Messages");
            });

            Assert.Equal(new[] { "Messages" }, ViewsCommand.Runs.Single());
        }

        [Fact]
        public void ScriptUiChoosesThroughTheProgramsMessageServiceWithRealUiAndElseTakesTheScriptsAnswer()
        {
            ISystem5 system = LoadSystem(out Executor executor);
            system.prompt_handling = PromptHandling.process_simple_prompts;
            system.prompt_answers["Which one?"] = 0;

            executor.Run(() =>
            {
                Assert.Equal(new object[] { 0, "a" }, system.ui.choose("Which one?", new object[] { "a", "b" }, 1, true, null));
                system.prompt_handling |= PromptHandling.real_ui;
                IList<object> chosen = system.ui.choose("Which one?", new object[] { "a", "b" }, 0, true, null);
                Assert.Equal(new object[] { 1, "b" }, chosen);
            });

            Assert.Contains("Which one?", s_programService.Shown);
        }
    }
}
