/*
 * Writes a new identifier to the device. NewId is encrypted with the access-code key, then sent
 * together with the access code in a set command. Success gives Active. Otherwise the step returns
 * Terminated, with the command's error or FailedType.Failed added to Errors.
 */
using System;
using System.Linq;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ShellCmds;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class SetPLCIdAction : PLCIdActionWithEncryption
    {
        public SetPLCIdAction(IActionParameters parameters) : base(parameters)
        {
        }

        public override bool Check()
        {
            // Needs a fetched access code, a non-empty NewId and no earlier errors.
            return !string.IsNullOrWhiteSpace(Parameters.AccessCode) && 
                   Parameters.CmdExecutor != null && 
                   Parameters.OnlineDevice.IsConnected &&
                   Parameters.NewId.Length > 0 &&
                   !Parameters.Errors.Any();
        }

        public override State Execute()
        {
            var key = ComputeHashFromAccessCode(Parameters.AccessCode);
            var newId = EncryptString(Parameters.NewId, key);
            var cmd = new SetPlcIDShellCmd(Parameters.AccessCode, newId);
            var isSetSuccess = false;
            var result = cmd.Execute(Parameters.CmdExecutor, out isSetSuccess);
            if (!result.Equals(ErrorCode.Unknown))
            {
                Parameters.Errors.Add(result);
                Logger?.ErrorFormat(this.ToTypeFullName(), "Execute result: {0}", Convert.ToInt32(result));
            }

            if (result.Equals(ErrorCode.Unknown))
            {
                if (isSetSuccess)
                    return State.Active;

                // The command ran without error but did not report success, so a generic failure
                // is recorded.
                Parameters.Errors.Add(FailedType.Failed);
            }
            return State.Terminated;
        }
    }
}
