using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;

namespace ALDARIO.Combivis.AddOns.Studio
{
    /// <summary>
    ///     The customized command for the 'Stop + Reset Warm' online command
    ///     of the device context menu.
    /// </summary>
    [TypeGuid("{97EA9E1D-F7D8-4178-8844-AB40A17E3A35}")]
    internal class CustomizedResetWarmCommand : ICustomizedStandardCommand
    {
        /// <summary>
        ///     GUID of the command to be customized
        /// </summary>
        public static readonly Guid GUID_ResetWarmCommand = new Guid("{d887b9d2-d1ed-4dd9-9aba-dd796ec80b4b}");

        #region ICustomizedCommand Members

        /// <summary>
        ///     Adds the command to the UI
        /// </summary>
        /// <param name="originalCommand">The command</param>
        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        /// <summary>
        ///     Executes the batch.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <param name="originalCommand">The original command</param>
        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
        }

        /// <summary>
        ///     Gets the batch command.
        /// </summary>
        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        /// <summary>
        ///     Gets the command category
        /// </summary>
        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        /// <summary>
        ///     Gets the long description of the command
        /// </summary>
        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is enabled.
        /// </summary>
        public bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        ///     Gets the command large the large icons are used
        /// </summary>
        public Icon GetLargeIcon(ICommand originalCommand)
        {
            // Both sizes share the one resource icon, so the toolbar shows the same image whether
            // or not large icons are active.
            return GetSmallIcon(originalCommand);
        }

        /// <summary>
        ///     Gets the menu entry name
        /// </summary>
        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        /// <summary>
        ///     Gets the command for small icons
        /// </summary>
        public Icon GetSmallIcon(ICommand originalCommand)
        {
            // Only the icon is replaced; every other member forwards to the original command, so
            // its behaviour, name and enabling stay those of the built-in command.
            return Properties.Resources.StopAndResetWarm;
        }

        /// <summary>
        ///     Gets a tooltip text for the command.
        /// </summary>
        public string GetToolTipText(ICommand originalCommand)
        {
            // The tooltip prefixes the original name so it states that the command also stops the
            // application before the warm reset.
            return "Stop + " + originalCommand.Name;
        }

        /// <summary>
        ///     determines if the command is visible
        /// </summary>
        /// <param name="bContextMenu">shows if the command is in context menu</param>
        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            // Visibility is left to the original command, so this customization never shows the
            // entry where the original would be hidden.
            return originalCommand.IsVisible(bContextMenu);
        }

        /// <summary>
        ///     Gets the original command's GUID.
        /// </summary>
        public Guid OriginalCommandGuid => GUID_ResetWarmCommand;

        /// <summary>
        ///     Removes the command from UI.
        /// </summary>
        /// <param name="originalCommand">The command</param>
        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        #endregion

        /// <summary>
        ///     Creates the batch arguments.
        /// </summary>
        /// <param name="bInvokedByContextMenu">if set to <c>true</c> [b invoked by context menu].</param>
        /// <param name="originalCommand">The original command.</param>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            // The context-menu flag can only be forwarded when the original command implements the
            // newer interface; otherwise the flag is dropped and the parameterless overload is
            // used.
            if (originalCommand is IStandardCommand2)
            {
                return ((IStandardCommand2) originalCommand).CreateBatchArguments(bInvokedByContextMenu);
            }

            return originalCommand.CreateBatchArguments();
        }
    }
}
