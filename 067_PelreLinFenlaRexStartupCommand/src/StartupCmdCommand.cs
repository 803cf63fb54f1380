namespace PelreLin.FenlaRex.StartupCommand
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Interop;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PelreLin.FenlaRex.Core.Interface;
    using PelreLin.FenlaRex.StartupCommand.ConfigData;
    using PelreLin.FenlaRex.StartupCommand.Resource;

    /// <summary>
    /// Startup command
    /// </summary>
    [TypeGuid("{D9A2A259-5299-4F96-B98E-28A35E44781F}")]
    public class StartupCmdCommand : IStandardCommand
    {
        /// <summary>
        /// The array used for batch commands.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "StartupCommand" };

        /// <summary>
        /// Indicates whether the command has been opened from a context menu.
        /// </summary>
        private bool _bContextMenu;

        /// <summary>
        /// Gets the arguments for batch usage.
        /// </summary>
        public string[] BatchCommand => BATCH_COMMAND;

        /// <summary>
        /// Gets the guid of this command.
        /// </summary>
        public System.Guid Category => TypeGuidConstants.GUID_DEVICECMDCATEGORY;

        /// <summary>
        /// Gets a description of the command.
        /// </summary>
        public string Description => Resources.CMD_STARTUP_CMD_DESC;

        /// <summary>
        /// Gets a value indicating whether Command is Enabled of not. Use IIsVisible to disable the command.
        /// </summary>
        public bool Enabled => true;

        /// <summary>
        /// Gets A large icon associated with the command.
        /// </summary>
        public Icon LargeIcon => this.SmallIcon;

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public string Name => Resources.CMD_STARTUP_CMD_NAME;

        /// <summary>
        /// Gets A small icon associated with the command.
        /// </summary>
        public Icon SmallIcon => Resources.startup_application;

        /// <summary>
        /// Gets the tool tip text of the command.
        /// </summary>
        public string ToolTipText => Resources.CMD_STARTUP_CMD_TOOLTIP;

        /// <summary>
        /// Create the arguments for a batch call to the command.
        /// </summary>
        /// <returns>The command has no parameters.</returns>
        public string[] CreateBatchArguments()
        {
            // The command takes no batch parameters, so an empty array is returned rather than
            // null.
            return new string[0];
        }

        /// <summary>
        /// Implementation of the executeBatch function to specify the startup command of the objects.
        /// </summary>
        /// <param name="arguments">The range of the commands.</param>
        public void ExecuteBatch(string[] arguments)
        {
            // The flag is copied before use because IsVisible overwrites it on each call; the
            // value reflects whichever call to IsVisible came last, so running the command without
            // an earlier visibility check sees the default of false.
            bool bContextMenu = this._bContextMenu;
            IProject activeProject = APEnvironment.Engine.Projects.PrimaryProject;

            // Saving and rebuilding only happen for the context-menu path; the plain menu path
            // always opens the dialog directly, even when no project is open.
            if (activeProject != null && bContextMenu)
            {
                if (activeProject.Dirty)
                {
                    // Cancelling the save prompt ends the command without opening the dialog, so
                    // the dialog is never shown for a project with unsaved changes on this path.
                    if (APEnvironment.MessageService.Prompt(
                        Resources.MSG_SAVE_PROJECT,
                        PromptChoice.OKCancel,
                        PromptResult.OK,
                        Resources.ADD_RESTORE_APPLICATION_MESSAGEBOX_KEY) == PromptResult.OK)
                    {
                        // The project is looked up again by its handle before saving, so the save
                        // goes to the project currently registered under that handle.
                        activeProject = APEnvironment.Engine.Projects.GetProjectByHandle(activeProject.Handle);
                        activeProject.Save();
                    }
                    else
                    {
                        return;
                    }
                }

                // A cancelled or failed build also stops the command, so the dialog only opens
                // once every application under the selected controller has up-to-date code.
                if (!this.TryGenerateCodeForAllApps())
                {
                    return;
                }
            }

            StartupCmdDialog dialog = new StartupCmdDialog();
            StartupCmdViewModel viewModel = new StartupCmdViewModel(dialog, bContextMenu);
            dialog.DataContext = viewModel;
            // Setting the owner to the main frame window keeps the modal WPF dialog on top of the
            // Windows Forms host and lets it block that host while it is open.
            var interopHelper = new WindowInteropHelper(dialog);
            interopHelper.Owner = PELTELOR.ElreVia.Core.SystemInstances.FrameForm.Handle;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Determine If the command is visible or not.
        /// </summary>
        /// <param name="bContextMenu">Is called from context menu.</param>
        /// <returns>True is visible.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // The context-menu state is remembered here for use by ExecuteBatch.
            this._bContextMenu = bContextMenu;

            // Outside a context menu the command is always visible; the device checks below apply
            // only to the context menu.
            if (!bContextMenu)
            {
                return true;
            }
            if (SystemInstances.Engine.Frame.ActiveView == null)
            {
                return false;
            }
            ISVNode selected = APEnvironment.PSHelper.GetSelectedNode();
            if (selected == null)
            {
                return false;
            }

            // The command stays hidden unless the selected node's object is a device that can be
            // cast to IDeviceObject5.
            IDeviceObject5 devObj = (selected.GetMetaObjectStub() as IMetaObject)?.Object as IDeviceObject5;
            if (devObj == null)
            {
                return false;
            }
            StartupCommandsManager manager = new StartupCommandsManager();
            List<DeviceInfo> supportedTypes = manager.GetSupportedType();
            // The device must appear in the supported list, and the active view must be the device
            // navigator; either failing hides the command.
            return APEnvironment.EditorHelper.IsDeviceNaviView(SystemInstances.Engine.Frame.ActiveView) && manager.IsSupportedDevice(supportedTypes, devObj.DeviceIdentificationNoSimulation);
        }

        /// <summary>
        /// This method called one time when component is loaded.
        /// </summary>
        public void AddedToUI()
        {
        }

        /// <summary>
        /// This method called when component is unloaded.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Actively the system tries to compile all application in target.
        /// </summary>
        /// <returns>Return true when the code is generated.</returns>
        private bool TryGenerateCodeForAllApps()
        {
            // The dictionary is keyed by application name, so Add throws if two applications under
            // the same controller share a name.
            Dictionary<string, System.Guid> apps = new Dictionary<string, System.Guid>();
            int projectHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();

            foreach (System.Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                // Only applications whose root controller is the currently selected node are
                // collected, so applications belonging to other controllers are never built.
                if (typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType)
                    && APEnvironment.PSHelper.GetRootControllerGuid(objectGuid, projectHandle) == APEnvironment.PSHelper.GetSelectedNode().ObjectGuid)
                {
                    apps.Add(metaObject.Name, objectGuid);
                }
            }

            // One confirmation covers every application: the loop stops at the first outdated
            // application, so accepting once approves building all of them, and declining aborts
            // before any code is generated.
            foreach (var x in apps)
            {
                if (!APEnvironment.LMService.CompileService.IsUpToDate(x.Value))
                {
                    if (APEnvironment.MessageService.Prompt(Resources.MSG_GENERATE_LATEST_CODE, PromptChoice.OKCancel, PromptResult.OK, string.Empty) == PromptResult.OK)
                    {
                        break;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            foreach (var item in apps)
            {
                // Code is also generated when no compile context exists, even for an application
                // that reports as up to date.
                if (!APEnvironment.LMService.CompileService.IsUpToDate(item.Value) ||
                    APEnvironment.LanguageModelMgr.GetCompileContext(item.Value) == null)
                {
                    // The first failed build shows an error naming that application and stops, so
                    // applications after it in the dictionary are left unbuilt.
                    if (!APEnvironment.LanguageModelMgr.GenerateCode(item.Value, false, false))
                    {
                        APEnvironment.MessageService.Error(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.MSG_APPLICATION_BUILD_ERROR, item.Key));
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
