/*
 * Builds the reset command with the access code formatted into the command text itself, so
 * ToString yields "AccessCodeReset abc" for code "abc" and no parameter list.
 */
namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public class ResetAccessCodeCmd : PlcShellCmdBase
    {
        public const string ACCESS_CODE_RESET ="AccessCodeReset {0}";
        public const string ACCESS_CODE_RESET_DESC = "Reset access code";

        public ResetAccessCodeCmd(string accessCode)
            : base(string.Format(ACCESS_CODE_RESET, accessCode), ACCESS_CODE_RESET_DESC)
        {
        }
    }
} // namespace
