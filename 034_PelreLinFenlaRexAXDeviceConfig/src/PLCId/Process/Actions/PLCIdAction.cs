/*
 * Base for the PLC ID steps: Check decides whether a step may run, and Execute performs it and
 * returns the resulting State. Logger and AccessCodeShellCmd come from APEnvironment. The
 * parameterless constructor fills them up front; otherwise they are fetched on first use.
 */
using PelreLin.FenlaRex.AXDeviceConfig.NWLCallBack.Helper;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.Interface.Services;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public abstract class PLCIdAction
    {
        private IAccessCodeShellCmd _accessCodeShellCmd;
        private ILogWrapper _logger;

        public abstract bool Check();
        public abstract State Execute();

        protected PLCIdAction()
        {
            Init(APEnvironment.AccessCodeShellCmd, APEnvironment.LogWrapper);
        }

        /// <summary>
        /// Leaves both services unset; the lazy properties fill them on first access.
        /// </summary>
        protected PLCIdAction(IActionParameters parameters)
        {
            Parameters = parameters;
        }

        public IActionParameters Parameters { get; private set; }
        /// <summary>
        /// Cached after the first non-null read; a null result is looked up again on the next
        /// access.
        /// </summary>
        protected ILogWrapper Logger => _logger ?? (_logger = APEnvironment.LogWrapper);
        protected IAccessCodeShellCmd AccessCodeShellCmd => _accessCodeShellCmd ?? (_accessCodeShellCmd = APEnvironment.AccessCodeShellCmd);

        private void Init(IAccessCodeShellCmd accessCodeShellCmd, ILogWrapper logWrapper)
        {
            _accessCodeShellCmd = accessCodeShellCmd;
            _logger = logWrapper;
        }
    }
}
