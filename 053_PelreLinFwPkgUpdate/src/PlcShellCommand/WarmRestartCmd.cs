/*
 * Builds the warm restart command with a single AccessCode parameter, so ToString gives the
 * command name, a space and the code.
 */
namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    internal class WarmRestartCmd : PlcShellCmdBase
    {
        public const string WARM_RESTART = "WarmRestart";
        public const string WARM_RESTART_DESC = "Inform controller to warm restart";

        public WarmRestartCmd(string accessCode)
            : base(WARM_RESTART, WARM_RESTART_DESC)
        {
            this.SetParameterValue("AccessCode", accessCode);
        }
    }
} // namespace
