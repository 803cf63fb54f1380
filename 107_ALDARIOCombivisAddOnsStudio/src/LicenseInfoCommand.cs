namespace ALDARIO.Combivis.AddOns.Studio
{
    using ALDARIO.Combivis.AddOns.Studio.Licensing;
    using ALDARIO.Combivis.AddOns.Studio.Properties;
    using ALDARIO.Security.Licensing;
    using ALDARIO.Utilities.Icons;
    using System;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core;
    using System.Drawing;

    /// <summary>
    /// This type GUID equals GUID_LicenseRequestCommand in StudioQuickStartMenuCommandProvider, so
    /// the quick-start entry opens this command; change both together.
    /// </summary>
    [TypeGuid("{A3931889-12AB-4A63-93D6-62CCFEFA6E85}")]
    public class LicenseInfoCommand : IStandardCommand
    {
        /// <summary>
        /// CreateBatchArguments and BatchCommand both return this same array instance.
        /// </summary>
        private string[] _batchArgs = new string[] { "showlicenseinfo" };

        /// <summary>
        /// Creates a string array with the command's batch arguments, which can be passed to the command via the command line option /CO.
        /// </summary>
        /// 
        /// <returns>String array with clear text arguments to execute the command.</returns>
        public string[] CreateBatchArguments()
        {
            return _batchArgs;
        }

        /// <summary>This method is called after the command is added to the user interface.</summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// Specifies the batch arguments, which can be used to pass the command by the command line option /CO.
        /// </summary>
        public string[] BatchCommand
        {
            get { return _batchArgs; }
        }

        /// <summary>
        /// The command category is represented by a GUID. It defines the category under that the command will appear in the Commands dialog.
        /// </summary>
        public Guid Category
        {
            get { return ALDARIO.Combivis.Utilities.ALDARIOCommonConstants.GUID_ALDARIOCommandCategory; }
        }

        /// <summary>Command description (informative), e.g. for a tool tip.</summary>
        public string Description
        {
            get { return Resources.rsLicenseInfoCommandDescription; }
        }

        /// <summary>Specifies the default status display of a command.</summary>
        /// <remarks>Only command providers should use this property, never ordinary commands. Only a very small number of commands should be disabled by default.</remarks>
        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Can be used to execute the command from the command line by specifying appropriate arguments.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // The cache is cleared first because LicenseInfoViewModel asks the checker again on
            // every property read, and the dialog should not show a cached result.
            ALDARIO_LicenseChecker.SINGLETON.ClearCache();

            var licenseInfo = new LicenseInfoDialog()
            {
                ViewModel = new LicenseInfoViewModel()
            };
            // The host frame is Windows Forms, so its handle becomes the owner of this WPF window.
            // This keeps the dialog modal above the frame and lets CenterOwner centre it there.
            new System.Windows.Interop.WindowInteropHelper(licenseInfo)
            {
                Owner = ((System.Windows.Forms.IWin32Window)SystemInstances.FrameForm).Handle
            };

            licenseInfo.ShowDialog();
        }

        /// <summary>
        /// Use this interface method to prevent the display of the command depending on whether the command appears in the main or context menu.
        /// </summary>
        public bool IsVisible(bool contextMenu)
        {
            // The command is offered in the main menu only, never in context menus.
            return !contextMenu;
        }


        /// <summary>Command icon for the toolbar in larger size, normally 32x32 pixels. </summary>
        /// <remarks>The toolbar is a buffer of 48x48 pixels. It is not necessary for the icon to fill out this size.</remarks>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Name of the command which appears in the list of commands and in the context menu.
        /// </summary>
        public string Name
        {
            get
            {
                // The name is worked out on every read. With no licensed customer for CV_FULL,
                // whether the result is null or empty, the entry reads as a licence request
                // instead of licence info.
                string customerName = ALDARIO_LicenseChecker.SINGLETON.GetLicensedCustomer("CV_FULL");
                
                if(string.IsNullOrEmpty(customerName))
                {
                    return Resources.rsRequestLicense;
                }
                else
                {
                    return Resources.rsLicenseInfoCommandName;
                }
            }
        }

        /// <summary>This method is invoked after the command is removed from the user interface.</summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Command icon for context menu and toolbar, if no smallIcon is used. Normally 16x16.
        /// </summary>
        /// <remarks>The command icon is also specified in the project manager.</remarks>
        public Icon SmallIcon
        {
            get
            {
                return IconList.ALDARIO_Password;
            }
        }

        /// <summary>For command execution by clicking a toolbar button, this text will appear in a small box.</summary>
        public string ToolTipText
        {
            get { return Description; }
        }
    }
}
