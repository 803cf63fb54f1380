/*
 * Builds shell command executors on demand and keeps the most recent one in ShellCmdExecutor,
 * which every create call overwrites. Both public overloads go through createExecutor, and the
 * parameterless one always attaches an access code keeper.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices;

namespace PelreLin.FenlaRex.Core.ShellCmds
{
    [TypeGuid("{FEC2E986-97AB-4644-8C4B-84D6D12D7CF6}")]
    internal class PlcShellCmdExecutorWrapper : IPlcShellCmdExecutorWrapper2, IPlcShellCmdExecutorWrapper
    {
        public Interface.IPlcShellCmdExecutor ShellCmdExecutor { get; private set; }

        public Interface.IPlcShellCmdExecutor CreateExecutor()
        {
            return createExecutor(true);
        }

        public Interface.IPlcShellCmdExecutor2 CreateExecutor(bool createAccessCodeKeeper)
        {
            // The as cast yields null if the created executor does not implement
            // IPlcShellCmdExecutor2.
            return createExecutor(createAccessCodeKeeper) as Interface.IPlcShellCmdExecutor2;
        }

        private Interface.IPlcShellCmdExecutor createExecutor(bool createAccessCodeKeeper)
        {
            IAccessCodeKeeper accessCodeKeeper = null;
            // When false, the executor is built with a null keeper.
            if (createAccessCodeKeeper)
            {
                accessCodeKeeper = new AccessCodeKeeper(new AccessCodeKeepTask());
            }

            ShellCmdExecutor = new PlcShellCmdExecutor(accessCodeKeeper);
            return ShellCmdExecutor;
        }
    }
}
