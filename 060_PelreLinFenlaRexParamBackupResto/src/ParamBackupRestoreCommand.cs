/*
 * Adds a device-category command that opens the parameter backup and restore dialog. The host
 * calls IsVisible, which records whether the command is being shown in a context menu.
 * ExecuteBatch then passes that recorded flag to a new MainWindowViewModel. The dialog is a WPF
 * MainWindow owned by the main frame window and shown modally. Because the flag is only set in
 * IsVisible, it reflects the most recent visibility query and is false if IsVisible never ran.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    [TypeGuid("{4665AF9B-13A9-41F7-A6F7-AC1F231CABB3}")]
    public class ParamBackupRestoreCommand : IStandardCommand, ICommand
    {
        private static readonly string[] BATCH_COMMAND = new string[] {
            "ParamBackupRestore"
        };

        /// <summary>
        /// Written by IsVisible and read by ExecuteBatch; it holds whatever the last visibility
        /// query passed in.
        /// </summary>
        private bool _bContextMenu;

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public Guid Category
        {
            get { return TypeGuidConstants.GUID_DEVICECMDCATEGORY; }
        }

        public string Description
        {
            get { return Resources.CMD_PARAM_BACKUP_RESTORE_DESC; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Resources.CMD_PARAM_BACKUP_RESTORE_NAME; }
        }

        public Icon SmallIcon
        {
            get { return Resources.BackupRestoreIcon; }
        }

        public string ToolTipText
        {
            get { return Resources.CMD_PARAM_BACKUP_RESTORE_TOOLTIP; }
        }

        /// <summary>
        /// No batch arguments are produced, and ExecuteBatch does not read its arguments.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            var parentWindow = new MainWindow();

            var windowInterop = new WindowInteropHelper(parentWindow);
            // The frame is a WinForms window handle, not a WPF Window, so ownership is set through
            // WindowInteropHelper to keep the dialog tied to and above the main frame.
            windowInterop.Owner = SystemInstances.FrameForm.Handle;

            var formModel = new MainWindowViewModel(_bContextMenu, parentWindow);
            parentWindow.DataContext = formModel;
            // Blocks until the dialog closes.
            parentWindow.ShowDialog();
        }

        public bool IsVisible(bool bContextMenu)
        {
            _bContextMenu = bContextMenu;

            // Outside a context menu the command is always shown; inside one it needs an active
            // view that is the device navigation view and a matching configuration.
            if (!bContextMenu) return true;

            if (SystemInstances.Engine.Frame.ActiveView == null) return false;

            return APEnvironment.EditorHelper.IsDeviceNaviView(SystemInstances.Engine.Frame.ActiveView)
                && ConfigDataMatcher.Instance.IsMatch();
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
    }
}
