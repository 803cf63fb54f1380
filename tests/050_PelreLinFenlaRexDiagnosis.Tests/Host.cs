using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

// The tests share one host (its system instances and option storage): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.Diagnosis.Tests
{
    /// <summary>The host started in the default profile with its system instances and its main window, as the launcher does; the user at the message boxes is <see cref="User"/>.</summary>
    static class Host
    {
        internal static readonly TestUser User = new TestUser();

        static readonly Guid MAIN_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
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

        /// <summary>A new empty folder under the temporary folder.</summary>
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "050-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    /// <summary>The user at the message boxes: answers every prompt with <see cref="Answer"/> and keeps what was shown.</summary>
    public class TestUser : IMessageService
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
    }
}
