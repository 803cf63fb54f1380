/*
 * Standard command, available in batch mode as "plcid", that opens the PLC ID dialog as a modal
 * WPF window owned by the main frame window. It is shown only outside context menus; IsVisible
 * stores the context-menu flag from its latest call, and ExecuteBatch passes that flag to the
 * dialog's view model. Batch arguments are ignored and none are created.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.View;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Interop;
using Resource = PelreLin.FenlaRex.AXDeviceConfig.Resources.Resource;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId
{
    [TypeGuid("{41A9CF59-8950-49DF-B913-2EDDA625DB54}")]
    internal class PLCIdCommand : IStandardCommand
    {
        public string[] BatchCommand => BATCH_COMMAND;

        public Guid Category => TypeGuidConstants.GUID_DEVICECMDCATEGORY;

        public string Description => Resource.CMD_PLCID_DESC;

        public bool Enabled => true;

        /// <summary>
        /// Both icons are null, since LargeIcon just returns SmallIcon.
        /// </summary>
        public Icon LargeIcon => SmallIcon;

        public string Name => Resource.CMD_PLCID_NAME;
             
        public Icon SmallIcon => null;

        public string ToolTipText => Resource.CMD_PLCID_TOOLTIP;

        public void AddedToUI()
        {

        }

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The frame handle set as Owner makes the WinForms main window the owner of this WPF
            // dialog.
            PLCIdSetDialog dlgPLCIdSetDlg = new PLCIdSetDialog();
            //Set main window of ELREVIA as parent
            WindowInteropHelper helper = new WindowInteropHelper(dlgPLCIdSetDlg)
            {
                Owner = SystemInstances.FrameForm.Handle
            };
            // FilterApplied holds the value from the latest IsVisible call, so a run from a place
            // that reported the command visible passes false.
            dlgPLCIdSetDlg.DataContext = new PLCIdSetDlgVm(FilterApplied);

            dlgPLCIdSetDlg.ShowDialog();
        }

        private bool FilterApplied { get; set; } = false;

        public bool IsVisible(bool bContextMenu)
        {
            // Side effect: remembers whether the latest visibility query came from a context menu,
            // for ExecuteBatch to read.
            FilterApplied = bContextMenu;
            return !bContextMenu;
        }

        public void RemovedFromUI()
        {
        }

        private static readonly string[] BATCH_COMMAND = new string[] { "plcid" };
    }
}
