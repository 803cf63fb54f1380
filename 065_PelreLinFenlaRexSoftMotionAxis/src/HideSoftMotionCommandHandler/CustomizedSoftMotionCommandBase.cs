/*
 * Base for customized standard commands, where every member passes straight through to the
 * `originalCommand` it is given. A subclass overrides only the behaviour it wants to change, such
 * as visibility or enabled state. Anything not overridden behaves exactly like the wrapped
 * command.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace PelreLin.FenlaRex.SoftMotionAxis.HideSoftMotionCommandHandler
{
    public abstract class CustomizedSoftMotionCommandBase : ICustomizedStandardCommand
    { 
        /// <summary>
        /// This returns `Guid.Empty` unless a subclass overrides it.
        /// </summary>
        public virtual Guid OriginalCommandGuid => Guid.Empty;

        public virtual void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        public virtual void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            originalCommand.ExecuteBatch(arguments);
        }

        public virtual string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        public virtual Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        public virtual string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        public virtual bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public virtual Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public virtual string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public virtual Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public virtual string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        /// <summary>
        /// The context-menu flag is forwarded, so the original command decides visibility for menus
        /// and toolbars separately.
        /// </summary>
        public virtual bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        public virtual void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        /// <summary>
        /// This method is not virtual, so subclasses cannot change it. It ignores
        /// `bInvokedByContextMenu` and uses the original command's parameterless
        /// `CreateBatchArguments`.
        /// </summary>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments();
        }
    }
}
