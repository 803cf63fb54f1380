/*
 * Dialog view model for setting the PLC ID. It owns a PLCIdSetVm and re-evaluates the OK button
 * whenever that child raises DataChanged, and it copies the child's NewId before running the
 * shared click logic. The child's result decides whether failure bits or the base success bits go
 * into the popup code.
 */
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Service;
using System;
using System.Windows;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel
{
    public class PLCIdSetDlgVm : BaseSetIdDlgVm
    {
        protected PLCIdSetDlgVm()
        {
        }

        public PLCIdSetDlgVm(bool filterApplied)
        {
            PLCIdVm = new PLCIdSetVm(SetIdType.PLCId, filterApplied);
            PLCIdVm.DataChanged += PLCIdVmChanged;
        }

        protected override bool CanUpdateId()
        {
            return PLCIdVm != null && PLCIdVm.CanUpdateId;
        }

        protected override void OnOKBtnClicked()
        {
            NewId = PLCIdVm.NewId;
            base.OnOKBtnClicked();
        }

        protected override bool UpdateId(string newId, ref int msgCode)
        {
            // msgCode is reset to 1 before the child runs. A failure value is ORed onto it and
            // false is returned; otherwise the base adds the cleared or set bit.
            msgCode = 1; //Enumerate fun type
            //Invoke result is null or a FailedMsgType, null means no error
            var ret = PLCIdVm.UpdateId(newId);
            if (ret.HasValue)
            {
                //Return a failure value, popup message.
                msgCode |= (int)ret.Value;
                return false;
            }
            return base.UpdateId(newId, ref msgCode);
        }

        private void PLCIdVmChanged(object sender, EventArgs e)
        {
            UpdateOKBtnStatus();
        }

        public override void Cleanup()
        {
            // The handler is detached before the child is cleaned up and dropped, so later child
            // events no longer reach this dialog.
            if (PLCIdVm != null)
            {
                PLCIdVm.DataChanged -= PLCIdVmChanged;
                PLCIdVm.Cleanup();
                PLCIdVm = null;
            }
            base.Cleanup();
        }
    }
}
