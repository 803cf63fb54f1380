/*
 * Builds the AccessCodeKeep command with the access code written into the command text itself,
 * such as "AccessCodeKeep 12345678", not as a named parameter.
 */
using PelreLin.FwPkg.Update.Communication;

namespace PelreLin.FwPkg.Update.PlcShellCommand
{
    public class KeepAccessCodeCmd : PlcShellCmdBase
    {
        public const string ACCESS_CODE_KEEP = "AccessCodeKeep {0}";
        public const string ACCESS_CODE_KEEP_DESC = "Keep access code";

        public KeepAccessCodeCmd(string accessCode) : base(string.Format(ACCESS_CODE_KEEP, accessCode), ACCESS_CODE_KEEP_DESC)
        {
        }
    }
}
