/*
 * Wraps the standard command identified by OriginalCommandGuid and forwards every UI query and
 * action to that original command unchanged. The one added behavior is in ExecuteBatch, which
 * raises a device repository update after the original batch run. Each method receives the
 * original command from the host as a parameter, and the class keeps no state of its own.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Drawing;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <summary>
    /// 改写此类，每次repo update时更新field busdevice
    /// </summary>
    [TypeGuid("{2170CAE8-241C-4E5E-9D46-A9E2CCB1E7B6}")]
    public class CustomizedPackageManagerCommand : ICustomizedStandardCommand
    {
        #region ICustomizedStandardCommand Members

        /// <summary>
        /// This guid selects which standard command the host replaces with this wrapper; the value
        /// comes from TypeGuidConstants.
        /// </summary>
        public Guid OriginalCommandGuid { get { return TypeGuidConstants.GUID_ELREVIA_PACKAGE_MANAGER_GUID; } }

        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments();
        }

        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
            // This runs only after the original ExecuteBatch returns, so if that call throws, no
            // repository update is raised. The true argument is passed straight to
            // InvokeDeviceRepoUpdated.
            APEnvironment.DiaDeviceRepo.InvokeDeviceRepoUpdated(true);
        }

        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        public String GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        public Boolean GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public String GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public String GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        public Boolean IsVisible(Boolean bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        #endregion
    }
}
