// Written for this build: the missing half of 065's ECATAxisEditor (its command manager subscription): the editor follows the
// host command manager's executing/executed events (CmdManagerExecuting/CmdManagerExecuted, in the shipped half).
using PELTELOR.ElreVia.Core;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.View
{
    public partial class ECATAxisEditor
    {
        private void AttachToCommandManager()
        {
            if (APEnvironment.Engine?.CommandManager is ICommandManager3 commandManager)
            {
                commandManager.CommandExecuting += CmdManagerExecuting;
                commandManager.CommandExecuted += CmdManagerExecuted;
            }
        }

        private void DetachToCommandManager()
        {
            if (APEnvironment.Engine?.CommandManager is ICommandManager3 commandManager)
            {
                commandManager.CommandExecuting -= CmdManagerExecuting;
                commandManager.CommandExecuted -= CmdManagerExecuted;
            }
        }
    }
}
