/*
 * Dialog that lists live DTM instances and lets the user mark some, or all, of them for disposal
 * before closing. Initialize must run before the dialog is shown: it wraps the given list in a
 * DtmInstanceModel for the view and sets up the limit and memory labels. Pressing the close button
 * disposes the marked instances through DtmInstanceController. IsDisposing stays raised while this
 * runs, and memory use is logged before and after a forced garbage collection.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using OEMFDTContainer.Runtime;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FdtIntegration
{
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public partial class DtmInstanceControlForm : Form
    {
        #region Construction

        public DtmInstanceControlForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        internal void Initialize(List<DtmInstance> dtmInstances)
        {
            _dtmInstances = dtmInstances;
            
            // The format string receives the minimum free memory first and the allowed instance
            // count second.
            _lbMaxNumber.Text = string.Format(Strings.MaxNumberOfDtms, DtmInstanceController.MinimumFreeMemory, DtmInstanceController.NumberOfDtmInstancesAllowed);
            _instanceView.Model = new DtmInstanceModel(dtmInstances);
            _instanceView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            _instanceView.KeepColumnWidthsAdjusted = true;
            _lbMemoryRestriction.Visible = false;

            // For this OEM product the unlock-all option is hidden, so only individually marked
            // instances can be disposed.
            if (FdtHelper.GetOemProductName() == FdtConstants.OEM_NAME_SOMACHINE)
            {
                _cbUnlockAll.Visible = false;
            }

            //If no instances are alive but there is not enough memory left, show a warning
            if (_instanceView.Model.Sentinel.ChildCount == 0 && !DtmInstanceController.CheckMinimumFreeMemory())
            {
                _lbMemoryRestriction.Visible = true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }


        #endregion

        #region Events

        void _closeButton_Click(object sender, System.EventArgs e)
        {
            // Inputs are disabled first so that no further check changes or clicks arrive while
            // disposal runs.
            _cbUnlockAll.Enabled = false;
            _instanceView.Enabled = false;
            _closeButton.Enabled = false;

            // GetTotalMemory(true) waits for a collection, and dividing by 1024 logs the figure in
            // kilobytes, e.g. 2,097,152 bytes logs as 2048.
            long memory = (GC.GetTotalMemory(true) / 1024);
            FdtHelper.LogFdtMessage(LogEventTypeEnum.Message, "DtmInstanceControlForm", "Total allocated memory before disposing of DTMs: " + memory.ToString());

            DtmInstanceController.ResetWarning();
            DtmInstanceController.IsDisposing = true;

            try
            {
                if (_cbUnlockAll.Checked)
                {
                    Cursor = Cursors.WaitCursor;
                    DtmInstanceController.DisposeAllDtmInstances();
                    DtmInstanceController.ActivateWarning();
                    // Returning here still runs the finally block, so the flag reset, collection,
                    // logging and Close also happen on this path.
                    return;
                }

                for (int i = 0; i < _instanceView.Model.Sentinel.ChildCount; ++i)
                {
                    DtmInstanceNode node = _instanceView.Model.Sentinel.GetChild(i) as DtmInstanceNode;
                    // Only nodes whose Dispose checkbox is ticked are handled; each is cleared and
                    // then disposed, in that order, by its object Guid.
                    if(node.ForceDispose)
                    {
                        Cursor = Cursors.WaitCursor;
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, this.ToString(), 
                            FdtIntegration.Singleton.GetDtmDeviceTreeName(node.DtmObjectGuid, true) + Strings.DisposingDtmInProgress);
                        DtmInstanceController.ClearDtmInstance(node.DtmObjectGuid);
                        DtmInstanceController.DisposeDtmInstance(node.DtmObjectGuid);
                        DtmInstanceController.ActivateWarning();
                    }
                }
            }
            finally
            {
                DtmInstanceController.IsDisposing = false;
                // A forced full collection before the second measurement lets the logged figure
                // reflect the DTMs just released.
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);

                memory = (GC.GetTotalMemory(true) / 1024);
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Message, "DtmInstanceControlForm", "Total allocated memory after garbage collection: " + memory.ToString());

                Cursor = Cursors.Default;

                Close();
            }
        }

        private void _cbUnlockAll_CheckedChanged(object sender, EventArgs e)
        {
            // _bNeedToWarn is cleared on the first change either way, so the data-loss warning
            // appears at most once per dialog.
            if (_bNeedToWarn && _cbUnlockAll.Checked)
            {
                APEnvironment.MessageService.Warning(Strings.WarningDisposeAllDtmsDataLoss, "WarningDisposeAllDtmsDataLoss");
            }
            _bNeedToWarn = false;
        }


        #endregion
    }
}
