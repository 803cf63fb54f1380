/*
 * Carries shared run data between steps: the action being performed, an access code, the EtherCAT
 * online devices and a flag for asynchronous backup or restore.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.CommonUtilities.StateMachine;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class StepVariable : IVariable
    {
        public ActionType ActionType { get; set; }

        public string AccessCode { get; set; }

        public IList<EtherCATOnlineDevice> EtherCATOnlineDevices { get; set; }

        public bool IsSupportAsyncBackupRestore { get; set; }

    }
}
