/*
 * Exposes the extension online-download dialog as a device-category command with one fixed batch
 * name. Running it, with any arguments, builds a download view model, initializes it, and shows
 * the dialog modally over the main frame window.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Device;
using System.Windows.Forms;
using System.Windows.Interop;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FwPkg.Update
{
    [TypeGuid("{E4C6528E-7077-417C-9A4A-70810A973A8F}")]
    internal class ExtensionDwonloadCommand : IStandardCommand
    {
        public Guid Category
        {
            get
            {
                return TypeGuidConstants.GUID_DEVICECMDCATEGORY;
            }
        }

        public string Name
        {
            get
            {
                return Resources.Cmd_OnlineDownload_Name;
            }
        }

        public string Description
        {
            get
            {
                return Resources.Cmd_OnlineDownload_Name;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Resources.Cmd_OnlineDownload_Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                // Returns the small icon, which is null, so the command has no icon at either
                // size.
                return SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                return true;
            }
        }

        public string[] BatchCommand
        {
            get
            {
                // The single batch name that invokes this command; CreateBatchArguments returns an
                // empty array, so no arguments are ever passed to ExecuteBatch.
                return new string[] { "ExtensionDownload" };
            }
        }

        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            OnlineDownloadWindow win = new OnlineDownloadWindow();
            // Setting the WinForms frame handle as the WPF dialog's owner keeps the dialog above
            // the main window and modal to it while ShowDialog blocks.
            new WindowInteropHelper(win).Owner = SystemInstances.FrameForm.Handle;
            win.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            var vm = new ExtensionOnlineDownloadVM();
            // Init is called before the view model becomes the DataContext, so the window's
            // bindings never see an uninitialized view model.
            vm.Init();
            (win as System.Windows.FrameworkElement).DataContext = vm;
            win.ShowDialog();
        }

        /// <summary>
        /// Hidden in context menus and visible everywhere else.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
            {
                return false;
            }
            return true;
        }

        public void RemovedFromUI()
        {
        }
    }
}
