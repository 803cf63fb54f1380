/*
 * Opening step that always passes Check, logs the start of the PLC ID process with the FwType
 * value as an integer, and returns Inactive.
 */
using System;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.Process.Actions
{
    public class InitAction : PLCIdAction
    {
        /// <summary>
        /// Uses the base constructor that loads the shell command and the logger up front.
        /// </summary>
        public InitAction()
        {
        }

        public InitAction(IActionParameters parameters) : base(parameters)
        {
        }

        public override bool Check()
        {
            return true;
        }

        public override State Execute()
        {
            Logger?.InfoFormat(this.ToTypeFullName(), "PLC ID Process start, Type code: {0}", ((int)Parameters.FwType).ToString());
            return State.Inactive;
        }
    }
}
