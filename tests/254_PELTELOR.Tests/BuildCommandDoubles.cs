using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace TestDriverProjects.Tests
{
    /// <summary>
    /// The host's build commands are not in the stand-in: these doubles take their batch names, so the host's
    /// command manager finds them as it would the real ones, and record the arguments they were run with.
    /// </summary>
    public abstract class RecordingCommand : ICommand
    {
        public static readonly List<string> Runs = new List<string>();

        public abstract string[] BatchCommand { get; }
        public Guid Category => Guid.Empty;
        public string Name => string.Join(" ", BatchCommand);
        public string Description => Name;
        public string ToolTipText => Name;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public string[] CreateBatchArguments() => new string[0];
        public void ExecuteBatch(params string[] arguments) => Runs.Add(Name + " " + string.Join(" ", arguments));
        public void AddedToUI() { }
        public void RemovedFromUI() { }
    }

    [TypeGuid("{3F0C2B51-9A1D-4C6E-8E0B-2D7A54C1F001}")]
    public class CleanAllCommand : RecordingCommand
    {
        public override string[] BatchCommand => new[] { "project", "cleanall" };
    }

    [TypeGuid("{3F0C2B51-9A1D-4C6E-8E0B-2D7A54C1F002}")]
    public class CleanActiveAppCommand : RecordingCommand
    {
        public override string[] BatchCommand => new[] { "project", "cleanactiveapp" };
    }
}
