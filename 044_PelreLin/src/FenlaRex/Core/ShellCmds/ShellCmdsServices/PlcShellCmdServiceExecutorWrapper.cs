/*
 * Creates either a plain shell command executor or a service-first PlcShellCmdServiceExecutor,
 * optionally with an AccessCodeKeeper driven by an AccessCodeKeepTask. Every factory call replaces
 * ShellCmdExecutor, so it always refers to the last executor created, of whichever kind.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;

namespace PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices
{
    [TypeGuid("{4A74EFB5-2390-4078-A3BD-41C1FEE8200B}")]
    internal class PlcShellCmdServiceExecutorWrapper : IPlcShellCmdExecutorWrapper3, IPlcShellCmdExecutorWrapper2, IPlcShellCmdExecutorWrapper
    {
        public Interface.IPlcShellCmdExecutor ShellCmdExecutor { get; private set; }

        public Interface.IPlcShellCmdExecutor CreateExecutor()
        {
            return createExecutor(true);
        }

        public Interface.IPlcShellCmdExecutor2 CreateExecutor(bool createAccessCodeKeeper)
        {
            return createExecutor(createAccessCodeKeeper) as Interface.IPlcShellCmdExecutor2;
        }

        /// <summary>
        /// Unlike CreateExecutor, this builds the executor that consults registered shell command
        /// services before falling back to the plain executor's handling.
        /// </summary>
        public Interface.IPlcShellCmdExecutor2 CreateServiceExecutor(bool createAccessCodeKeeper)
        {
            IAccessCodeKeeper accessCodeKeeper = null;
            if (createAccessCodeKeeper)
            {
                accessCodeKeeper = new AccessCodeKeeper(new AccessCodeKeepTask());
            }

            ShellCmdExecutor = new PlcShellCmdServiceExecutor(accessCodeKeeper);
            // A direct cast here throws InvalidCastException if the type does not implement
            // IPlcShellCmdExecutor2, whereas the as cast in CreateExecutor returns null.
            return (Interface.IPlcShellCmdExecutor2)ShellCmdExecutor;
        }
        private Interface.IPlcShellCmdExecutor createExecutor(bool createAccessCodeKeeper)
        {
            IAccessCodeKeeper accessCodeKeeper = null;
            if (createAccessCodeKeeper)
            {
                accessCodeKeeper = new AccessCodeKeeper(new AccessCodeKeepTask());
            }

            ShellCmdExecutor = new PlcShellCmdExecutor(accessCodeKeeper);
            return ShellCmdExecutor;
        }
    }
}
