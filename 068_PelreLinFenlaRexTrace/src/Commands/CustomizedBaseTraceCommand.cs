using System;
using System.Drawing;
using System.Reflection;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.Trace.Commands
{
    /// <summary>
    /// Customized base trace command.
    /// </summary>
    public abstract class CustomizedBaseTraceCommand : ICustomizedStandardCommand
    {
        #region Constants

        /// <summary>
        /// Trace batch commands take no arguments; any count other than zero is rejected below.
        /// </summary>
        private const int DEFAULT_ARG_COUNT = 0;

        #endregion

        #region Properties

        /// <summary>
        /// Get the original command guid.
        /// </summary>
        public virtual Guid OriginalCommandGuid
        {
            get
            {
                // Subclasses override this to name the built-in command they wrap; the base value
                // is Guid.Empty.
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Get the original command.
        /// </summary>
        protected ICommand OriginalCommand { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// This method is called after the command has been added to the UI. The original command implementation is called inside.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        public virtual void AddedToUI(ICommand originalCommand)
        {
            originalCommand?.AddedToUI();
        }

        /// <summary>
        /// Create the command list for this command suitable for script or console commands.
        /// </summary>
        /// <param name="bInvokedByContextMenu">TRUE if the command should be executed checking its context menu (see ICommand.IsVisible());
        /// FALSE if the command should be checked normal
        /// </param>
        /// <param name="originalCommand">Original command</param>
        /// <returns>The arguments</returns>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            return originalCommand?.CreateBatchArguments();
        }

        /// <summary>
        /// Execute trace command in the batch mode.
        /// </summary>
        /// <param name="arguments">Arguments</param>
        /// <param name="originalCommand">Original command</param>
        public virtual void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // A null command is reported under the arguments parameter name as well.
            if (arguments == null || originalCommand == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }

            // An empty array passes; any non-empty array throws with the command's batch name and
            // the expected count of zero.
            if (arguments.Length != DEFAULT_ARG_COUNT)
            {
                throw new BatchTooManyArgumentsException(originalCommand.BatchCommand, arguments.Length, DEFAULT_ARG_COUNT);
            }

            // Without a main frame nothing runs and the stored original command is not updated.
            if (APEnvironment.Engine.Frame != null)
            {
                // Stored before execution so later callbacks, such as the modal-leave handler in
                // the download command, can find the active trace again.
                this.OriginalCommand = originalCommand;
                object activeTrace = GetActiveTrace(originalCommand);
                DoExecuteBatch(activeTrace);
            }
        }

        /// <summary>
        /// Get active trace.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        /// <returns>Active trace</returns>
        protected static object GetActiveTrace(ICommand originalCommand)
        {
            if (originalCommand == null)
            {
                return null;
            }

            // Reads the ActiveTrace property declared on the original command's base type, using
            // the instance only as the target; if no such property exists, GetProperty returns
            // null and this call throws.
            return originalCommand.GetType().BaseType.GetProperty("ActiveTrace", BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic)
                .GetValue(originalCommand) as object;
        }

        /// <summary>
        /// Get the target object's trace process monitor.
        /// </summary>
        /// <param name="activeTrace">Active trace</param>
        /// <param name="traceProcessMonitor">Trace process monitor</param>
        /// <param name="traceGuid">Trace guid</param>
        /// <returns>True or false</returns>
        protected bool TryGetTraceProcessMonitor(object activeTrace, out TraceProcessMonitor traceProcessMonitor, out Guid traceGuid)
        {
            traceProcessMonitor = null;
            traceGuid = Guid.Empty;

            // Succeeds only when the active trace is a view with a meta object and a monitor is
            // registered under that object's guid.
            if (Utility.GetMetaObject(activeTrace as IView, out IMetaObject tgObject) &&
                TraceEditorWatcher.TraceProcessMonitors != null &&
                TraceEditorWatcher.TraceProcessMonitors.TryGetValue(tgObject.ObjectGuid, out traceProcessMonitor))
            {
                // The monitor key and the returned guid are always the same object guid.
                traceGuid = tgObject.ObjectGuid;
                return true;
            }

            return false;
        }

        /// <summary>
        /// This command's base implementation executes the ICommand.BatchCommand character sequence if this command holds its BatchCommand.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        /// <returns>Batch command</returns>
        public virtual string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand?.BatchCommand;
        }

        /// <summary>
        /// This method determines the toolbar category.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        /// <returns>Category</returns>
        public virtual Guid GetCategory(ICommand originalCommand)
        {
            // A missing command gives Guid.Empty as the category.
            return originalCommand?.Category ?? Guid.Empty;
        }

        /// <summary>
        /// This method determines the command item description.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        /// <returns>Command item description</returns>
        public virtual string GetDescription(ICommand originalCommand)
        {
            return originalCommand?.Description;
        }

        /// <summary>
        /// Retrieves whether the command is enabled.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        /// <returns>True or false</returns>
        public virtual bool GetEnabled(ICommand originalCommand)
        {
            // A missing command is shown disabled.
            return originalCommand?.Enabled ?? false;
        }

        /// <summary>
        /// This method accesses the large icon of the command.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        /// <returns>Icon</returns>
        public virtual Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand?.LargeIcon;
        }

        /// <summary>
        /// Retrieves the name of the command.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        /// <returns>Command name</returns>
        public virtual string GetName(ICommand originalCommand)
        {
            return originalCommand?.Name;
        }

        /// <summary>
        /// This method accesses the small icon of the command.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        /// <returns>Icon</returns>
        public virtual Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand?.SmallIcon;
        }

        /// <summary>
        /// This method determines an optional tool tip text which is shown if mouse cursor is hovering over the
        /// command item in a toolbar.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        /// <returns>Tooltip text</returns>
        public virtual string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand?.ToolTipText;
        }

        /// <summary>
        /// Determines whether the command should be visible in the current context.
        /// </summary>
        /// <param name="bContextMenu">TRUE if the command should be visible in the context menu;
        /// FALSE if the command should be visible outside the context menu
        /// </param>
        /// <param name="originalCommand">Original command</param>
        /// <returns>True or false</returns>
        public virtual bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            // A missing command is hidden.
            return originalCommand?.IsVisible(bContextMenu) ?? false;
        }

        /// <summary>
        /// This method is called after the command has been removed from the UI. The original command implementation is called inside.
        /// </summary>
        /// <param name="originalCommand">Original command</param>
        public virtual void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand?.RemovedFromUI();
        }

        /// <summary>
        /// Do execute trace command in the batch mode.
        /// </summary>
        /// <param name="activeTrace">Active trace</param>
        protected abstract void DoExecuteBatch(object activeTrace);

        #endregion
    }
}
