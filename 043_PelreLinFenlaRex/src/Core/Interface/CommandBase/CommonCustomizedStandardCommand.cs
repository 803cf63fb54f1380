/*
 * Forwards every customization hook to the original command it is handed, so a subclass overrides
 * only the hooks it changes and the rest behave like the wrapped command. Each method tolerates a
 * null original: actions do nothing, reference results come back null, the category becomes
 * Guid.Empty and the two boolean queries become false.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace PelreLin.FenlaRex.Core.Interface.CommandBase
{
    /// <summary>
    /// Default customization command class
    /// </summary>
    public abstract class CommonCustomizedStandardCommand : ICustomizedStandardCommand, ICustomizedCommand
    {
        /// <summary>
        /// Guid.Empty unless a subclass names the command it customizes.
        /// </summary>
        public virtual Guid OriginalCommandGuid => Guid.Empty;

        public virtual void AddedToUI(ICommand originalCommand)
        {
            originalCommand?.AddedToUI();
        }

        public virtual void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand?.ExecuteBatch(arguments);
        }

        public virtual string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand?.BatchCommand;
        }

        public virtual Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand?.Category ?? Guid.Empty;
        }

        public virtual string GetDescription(ICommand originalCommand)
        {
            return originalCommand?.Description;
        }

        public virtual bool GetEnabled(ICommand originalCommand)
        {
            // Enabled is read only from an IStandardCommand; any other command, or null, reports
            // disabled.
            return (originalCommand as IStandardCommand)?.Enabled ?? false;
        }

        public virtual Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand?.LargeIcon;
        }

        public virtual string GetName(ICommand originalCommand)
        {
            return originalCommand?.Name;
        }

        public virtual Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand?.SmallIcon;
        }

        public virtual string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand?.ToolTipText;
        }

        public virtual bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            // As with GetEnabled, a command that is not an IStandardCommand is treated as hidden
            // in every menu.
            return (originalCommand as IStandardCommand)?.IsVisible(bContextMenu) ?? false;
        }

        public virtual void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand?.RemovedFromUI();
        }

        public virtual string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            // bInvokedByContextMenu is not passed on, so the original builds its arguments the
            // same way from both menus.
            return originalCommand?.CreateBatchArguments();
        }
    }
}
