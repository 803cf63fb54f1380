/*
 * Runs when the device holds no PLC ID and no earlier step failed, and checks that the project
 * carries no encrypted project ID either; if the project has one, the step records PLCIdMismatch
 * and ends Terminated.
 */
using System.Linq;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class VerifyProjectIdAction : PLCIdActionWithEncryption
    {
        public VerifyProjectIdAction(IActionParameters parameters) : base(parameters)
        {
        }

        public override bool Check()
        {
            return !Parameters.PLCIdExist && !Parameters.Errors.Any();
        }

        public override State Execute()
        {
            if (string.IsNullOrWhiteSpace(Parameters.CurrentProjectIdCipherText))
                return State.Active;
            Parameters.Errors.Add(FailedType.PLCIdMismatch);
            return State.Terminated;
        }
    }
}
