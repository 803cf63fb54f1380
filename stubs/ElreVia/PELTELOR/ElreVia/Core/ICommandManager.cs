// Stand-in of the host (IDE core) type ICommandManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>Finds and runs the commands of the loaded plug-ins.</summary>
    public interface ICommandManager
    {
        /// <summary>The command with the type guid, or null.</summary>
        ICommand GetCommand(Guid commandGuid);

        /// <summary>The command whose batch words are <paramref name="batchCommand"/> (case-insensitive), or null.</summary>
        ICommand GetBatchCommand(params string[] batchCommand);

        /// <summary>All commands of the loaded plug-ins.</summary>
        ICommand[] Commands { get; }

        /// <summary>Runs the command with the arguments; throws when there is no such command.</summary>
        void ExecuteCommand(Guid commandGuid, params string[] arguments);
    }
}
