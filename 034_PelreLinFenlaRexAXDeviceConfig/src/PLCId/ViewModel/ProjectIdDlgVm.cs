/*
 * Sets a project ID and, when IsSync is on, writes the same ID to the controller as well. It owns
 * a project ID child and a PLC ID child, and refreshes the OK button whenever either raises
 * DataChanged. On OK it copies the project child's new ID into NewId before the base handling.
 * UpdateId builds a message code by ORing flags, checks the current project ID first, and writes
 * the controller before the project. Cleanup detaches both children.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel
{
    public class ProjectIdDlgVm : BaseSetIdDlgVm
    {
        protected ProjectIdDlgVm()
        {
        }

        public ProjectIdDlgVm(IDeviceObject devObj)
        {
            ProjectIdVm = new ProjectIdSetVm(devObj);
            ProjectIdVm.DataChanged += OnProjectIdChanged;
            // The as cast gives null when devObj does not implement IDeviceObject5.
            PLCIdVm = new PLCIdSetVm(SetIdType.ProjectId, devObj as IDeviceObject5, true);
            PLCIdVm.DataChanged += OnPLCIdVmChanged;
        }

        public ProjectIdSetVm ProjectIdVm { get; protected set; }

        private bool _isSync;

        private readonly object syncObj_ = new object();

        public virtual bool IsSync
        {
            get { return _isSync; }

            set
            {
                lock (syncObj_)
                {
                    Set(ref _isSync, value);
                    // Only turning sync on with a selected device refreshes the button, marks the
                    // PLC child busy and signals a device change. Turning it off does nothing more
                    // here.
                    if (value && PLCIdVm.SelectedOnlineDevice != null)
                    {
                        UpdateOKBtnStatus();
                        PLCIdVm.IsIdle = false;
                        PLCIdVm.OnOnlineDeviceChanged();
                    }
                }
            }
        }

        protected override bool CanUpdateId()
        {
            if (ProjectIdVm == null)
                return false;

            if (!ProjectIdVm.CanUpdateId)
                return false;

            // With sync off the controller side does not matter, so only the project side is
            // checked.
            if (!IsSync)
                return true;

            return PLCIdVm.CanUpdateId;
        }

        protected override void OnOKBtnClicked()
        {
            NewId = ProjectIdVm.NewId;
            base.OnOKBtnClicked();
        }

        protected override bool UpdateId(string newId, ref int msgCode)
        {
            // Flags build up by OR. For example, with sync on and the current project ID rejected,
            // 2 | 1 | 10 gives 11.
            msgCode = 2;
            if (IsSync)
                msgCode |= 1;

            if (!ProjectIdVm.VerifyCurrentId())
            {
                msgCode |= 10;
                return false;
            }

            if (IsSync)
            {
                var result = PLCIdVm.UpdateId(newId);
                if (result != null)
                {
                    // A non-null controller result marks failure, and its value is ORed into the
                    // code as a byte.
                    msgCode |= (byte) result.Value;
                    return false;
                }
            }

            // Only reached when the controller step succeeded or was skipped. A project identifier
            // that is not set is a failure of the project side alone.
            if (!ProjectIdVm.UpdateId(newId))
            {
                // Assignment rather than OR, so the flags set earlier are dropped.
                msgCode = (int)FailedMsgType.SetProjectIdFailed;
                return false;
            }
            return base.UpdateId(newId, ref msgCode);
        }

        private void OnProjectIdChanged(object sender, EventArgs e)
        {
            UpdateOKBtnStatus();
        }

        private void OnPLCIdVmChanged(object sender, EventArgs e)
        {
            UpdateOKBtnStatus();
        }

        public override void Cleanup()
        {
            if (PLCIdVm != null)
            {
                PLCIdVm.DataChanged -= OnPLCIdVmChanged;
                PLCIdVm.Cleanup();
                PLCIdVm = null;
            }

            if (ProjectIdVm != null)
            {
                ProjectIdVm.DataChanged -= OnProjectIdChanged;
                ProjectIdVm.Cleanup();
                ProjectIdVm = null;
            }

            base.Cleanup();
        }
    }
}
