/*
 * Adapts the standard ELREVIA device repository command for this program. The host passes the
 * original command into each method, and each method hands the call straight back to that command.
 * ExecuteBatch adds one step: after the original batch finishes, it raises the repository-updated
 * notification so that listeners can react to the change.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Drawing;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <summary>
    /// Wraps the ELREVIA device repository command, identified by OriginalCommandGuid; every member
    /// passes through to the original except ExecuteBatch.
    /// </summary>
    [TypeGuid("{7DE4C568-9A36-48FD-BCA5-2CD6A545FC10}")]
    public class CustomizedDeviceRepositoryCommand : ICustomizedStandardCommand, ICustomizedCommand
    {
        /// <summary>
        /// The value is a constant, so every read binds this customization to the same ELREVIA
        /// device repository command.
        /// </summary>
        public Guid OriginalCommandGuid
        {
            get
            {
                return TypeGuidConstants.GUID_ELREVIA_DEVICE_REPO_GUID;
            }
        }

        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        /// <summary>
        /// bInvokedByContextMenu is not passed on, so the original builds the same arguments
        /// whether or not a context menu invoked it.
        /// </summary>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments();
        }

        /// <summary>
        /// The original batch runs first and the notification is raised second. Nothing here
        /// catches exceptions, so if the original batch throws, InvokeDeviceRepoUpdated is never
        /// reached.
        /// </summary>
        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
            APEnvironment.DiaDeviceRepo.InvokeDeviceRepoUpdated(false);
        }

        public string[] GetBatchCommand(ICommand originalCommand)
        {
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

        public bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }
    }
}
