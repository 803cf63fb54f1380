// Stand-in of the host (IDE core) type CommandManagers: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia
{
    /// <summary>ICommandManager2.ExecuteStandardCommand as 232 calls it (from a namespace below PELTELOR.ElreVia), an extension member (the interface has implementers without it).</summary>
    public static class CommandManagers
    {
        /// <summary>Runs the loaded standard command of the guid through the command manager with the arguments it takes from the user interface (its CreateBatchArguments); nothing when it gives null (e.g. its dialog cancelled); an unknown guid throws.</summary>
        public static void ExecuteStandardCommand(this ICommandManager2 commandMgr, Guid commandGuid, bool bAsync)
        {
            var command = commandMgr.GetCommand(commandGuid) as IStandardCommand;
            if (command == null)
                throw new ArgumentException(string.Format("No standard command {0} is loaded.", commandGuid.ToString("B")), "commandGuid");
            string[] arguments = command.CreateBatchArguments();
            if (arguments != null)
                commandMgr.ExecuteCommand(commandGuid, arguments);
        }
    }
}
