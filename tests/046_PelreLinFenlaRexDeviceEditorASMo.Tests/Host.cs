using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

// The tests share one host (its primary project and its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Tests
{
    /// <summary>
    /// The program as these tests run it: the product line's device list (Common/Device/Device.xml beside the program) with
    /// the test controller, its function cards, a network I/O module and the controller's remote bus master; its rule file
    /// (Common/Device/DeviceConfig.json) assigning the local addresses of an RS-485 card when it is added; then the host
    /// started in the default profile with its system instances and its main window, as the launcher does.
    /// </summary>
    static class Host
    {
        const string DEVICE_LIST =
            "<DeviceList>" +
            "<Device Type='4096' Id='7002 0001' Version='1.0.0.0' Series='AS-T'><ProdType>Plc</ProdType><Name>Test controller</Name></Device>" +
            "<Device Type='4098' Id='7002 0232' Version='1.0.0.0' Series='AS-T'><ProdType>COMM_CARD</ProdType><Name>RS-232 card</Name></Device>" +
            "<Device Type='4098' Id='7002 0422' Version='1.0.0.0' Series='AS-T'><ProdType>COMM_CARD</ProdType><Name>RS-422 card</Name></Device>" +
            "<Device Type='4098' Id='7002 0485' Version='1.0.0.0' Series='AS-T'><ProdType>COMM_CARD</ProdType><Name>RS-485 card</Name></Device>" +
            "<Device Type='4098' Id='7002 0C01' Version='1.0.0.0' Series='AS-T'><ProdType>COMM_CARD</ProdType><Name>CANopen card</Name></Device>" +
            "<Device Type='4100' Id='7002 2001' Version='1.0.0.0' Series='AS-T'><ProdType>NIO</ProdType><Name>Network I/O module</Name></Device>" +
            "<Adapters><Remote_Master><Master Type='4099' Id='7002 0B01' Version='1.0.0.0'/></Remote_Master></Adapters>" +
            "</DeviceList>";

        const string RULES = @"{
  ""associations"": [
    { ""events"": [ ""ObjectAdded"" ], ""devices"": [ { ""type"": 4098, ""id"": ""7002 0485"" } ], ""controllers"": [],
      ""targets"": [ { ""op"": ""AssignLocalAddress"", ""params"": [] } ] }
  ],
  ""station_params"": []
}";

        internal static readonly TestUser User = new TestUser();

        static readonly Guid MAIN_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Device.xml"), DEVICE_LIST);
            File.WriteAllText(Path.Combine(folder, "DeviceConfig.json"), RULES);
            Cards.Install();
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            ((IEngine2)SystemInstances.Engine).SetMessageService(User);
            if (SystemInstances.Engine.Frame == null)
                SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(MAIN_FRAME);
            return true;
        });

        public static void Start()
        {
            _ = s_started.Value;
        }

        /// <summary>A new primary project in a temporary folder.</summary>
        public static IProject NewProject()
        {
            Start();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            return SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary);
        }
    }

    /// <summary>The user at the message boxes: answers every prompt with <see cref="Answer"/> and keeps what was shown.</summary>
    public class TestUser : IMessageService6
    {
        public PromptResult Answer = PromptResult.Yes;
        public readonly List<string> Shown = new List<string>();
        public void Error(string stMessage) { Shown.Add(stMessage); }
        public void Warning(string stMessage) { Shown.Add(stMessage); }
        public void Information(string stMessage) { Shown.Add(stMessage); }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Shown.Add(stMessage); return Answer; }
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            Shown.Add(stMessage);
            selection = new bool[items == null ? 0 : items.Length];
            return Answer;
        }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => Prompt(stMessage, choice, defaultResult);
        public void ResetStoredResult(string stStoredResultKey) { }
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);
        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);
        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
        public int MultipleChoicePrompt(string stMessage, string[] options, int nInitialSelection, bool bCancellable, string stMessageKey, params object[] messageArguments) { Shown.Add(stMessage); return nInitialSelection; }
        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Error(stMessage);
        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Warning(stMessage);
        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Information(stMessage);
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, choice, defaultResult);
        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, items, choice, defaultResult, out selection);
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs) => Prompt(stMessage, choice, defaultResult);
        public void ErrorWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Error(stMessage);
        public void WarningWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Warning(stMessage);
        public void InformationWithDetails(string stMessage, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Information(stMessage);
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
        public PromptResult PromptWithDetails(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);
        public PromptResult PromptWithDetails(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
        public int MultipleChoicePromptWithDetails(string stMessage, string[] options, int nInitialSelection, bool bCancellable, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) { Shown.Add(stMessage); return nInitialSelection; }
        public PromptResult PromptWithCustomControls(string stMessage, ICustomControlProvider controlProvider, PromptChoice choice, PromptResult defaultResult, EventHandler detailsClickHandler, EventArgs detailsClickArgs, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
    }
}
