/*
 * Sends the access-code keep shell command, with the given code filled into its text, through a
 * PLC shell command executor, and returns the executor's error code while discarding the reply
 * text.
 */
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
namespace PelreLin.FenlaRex.Core.ShellCmds
{
    public class AccessCodeKeepShellCmd
    {
        #region Public Members  

        public ErrorCode Execute(
          IPlcShellCmdExecutor sCmdExecutor,
          string accessCode)
        {
            var cmdPattern = ACCESS_CODE_KEEP;
            var cmdText = string.Format(cmdPattern, accessCode);
            return sCmdExecutor.Execute(cmdText, out string _);
        }
        #endregion

        private const string ACCESS_CODE_KEEP = "AccessCodeKeep {0}";
    }
}
