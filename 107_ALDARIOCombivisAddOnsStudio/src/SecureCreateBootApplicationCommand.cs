/*
 * Wraps the standard command whose GUID is held in originalCommandGuid and forwards each member to
 * it, except that execution depends on the CV_FULL license. Enabled, IsVisible, the name and the
 * icons all come from the original, so the command looks the same without a license. Only
 * ExecuteBatch differs: without a valid license it shows a warning instead of running the original
 * command.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using ALDARIO.Combivis.AddOns.Studio.Properties;
using ALDARIO.Security.Licensing;
using ALDARIO.Combivis.Controls.Dialogs;

namespace ALDARIO.Combivis.AddOns.Studio
{
    /// <summary>
    /// Command wrapper that blocks the original command if feature CV_FULL is NOT available
    /// </summary>
    [TypeGuid("{2C588248-0670-4D81-AD7C-8CDC822E6BBA}")]
    public class SecureCreateBootApplicationCommand : ICustomizedStandardCommand
    {
        /// <summary>
        /// Returned by OriginalCommandGuid; this is the only place in the class where the wrapped
        /// command is identified.
        /// </summary>
        Guid originalCommandGuid = new Guid("{cf46872e-7cf6-484e-acee-f8b9da763449}");

        public string[] CreateBatchArguments(bool invokedByContextMenu, IStandardCommand originalCommand)
        {
            // Debug.WriteLine is compiled only into debug builds, so these trace lines are absent
            // from release builds.
            System.Diagnostics.Debug.WriteLine("SecureCommands CreateBatchArguments");
            // Commands that implement IStandardCommand2 receive the context-menu flag; all others
            // fall back to the parameterless overload, and the flag is dropped.
            if (originalCommand is IStandardCommand2)
                return ((IStandardCommand2)originalCommand).CreateBatchArguments(invokedByContextMenu);
            
            return originalCommand.CreateBatchArguments();

        }

        public void AddedToUI(ICommand originalCommand)
        {
            System.Diagnostics.Debug.WriteLine("SecureCommands AddedToUI");
            originalCommand.AddedToUI();
        }

        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // The license is checked at each execution rather than when the command is added to
            // the UI. If it is not valid, the original command's name and a disabled-function text
            // are shown as a warning, and the arguments are discarded.
            if(ALDARIO_LicenseChecker.SINGLETON.CheckLicense("CV_FULL") == LICENSE_STATE.VALID)
            {
                // execute original command
                originalCommand.ExecuteBatch(arguments);
            }
            else
            {
                // license invalid => show message
                ALDARIODialogs.ShowMessage(SystemInstances.FrameForm, originalCommand.Name, Resources.rsFunctionDisabledInNonLicensedVersion, ALDARIODialogImage.Warning);
                return;
                
            }
        }

        public string[] GetBatchCommand(ICommand originalCommand)
        {
            System.Diagnostics.Debug.WriteLine("SecureCommands GetBatchCommand");
            return originalCommand.BatchCommand;
        }

        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        /// <summary>
        /// Enabled is passed through unchanged, so the command stays enabled without a license; the
        /// block happens only in ExecuteBatch.
        /// </summary>
        public bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public System.Drawing.Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public System.Drawing.Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        public bool IsVisible(bool contextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(contextMenu);
        }

        public Guid OriginalCommandGuid
        {
            get { return originalCommandGuid; }
        }

        public void RemovedFromUI(ICommand originalCommand)
        {
            System.Diagnostics.Debug.WriteLine("SecureCommands RemovedFromUI");
            originalCommand.RemovedFromUI();
        }
    }
}
