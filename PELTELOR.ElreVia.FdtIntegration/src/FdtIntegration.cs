// Written for this build: part 161's own missing code, the part of the partial class FdtIntegration that hooks its event
// handlers to the host (from its callers: the constructors call RegisterEvents; the handlers are in the part's files).
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public partial class FdtIntegration
    {
        /// <summary>
        /// Hooks the integration to the host: the objects of the projects (added, adding, modified, removing, loaded,
        /// renamed), the projects (saving, loaded, closed, the primary one switched), the commands (executing, executed),
        /// the options, and the online state (login, logout of applications and devices, operating state).
        /// </summary>
        private void RegisterEvents()
        {
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectAdding += OnObjectAdding;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
            APEnvironment.ObjectMgr.ObjectRemoving += OnObjectRemoving;
            APEnvironment.ObjectMgr.ObjectLoaded += OnObjectLoaded;
            APEnvironment.ObjectMgr.ObjectRenamed += OnObjectRenamed;
            APEnvironment.ObjectMgr.ProjectSaving += OnProjectSaving;
            APEnvironment.ObjectMgr.ProjectLoadFinished += OnProjectLoadFinished;
            APEnvironment.ObjectMgr.ProjectClosed += OnProjectClosed;

            if (APEnvironment.Engine != null)
            {
                APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
                ICommandManager3 commands = APEnvironment.Engine.CommandManager as ICommandManager3;
                if (commands != null)
                {
                    commands.CommandExecuting += OnCommandExecuting;
                    commands.CommandExecuted += OnCommandExecuted;
                }
            }

            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;

            APEnvironment.OnlineMgr.BeforeApplicationLogin += OnBeforeApplicationLogin;
            IOnlineManager3 online3 = APEnvironment.OnlineMgr as IOnlineManager3;
            if (online3 != null)
                online3.AfterApplicationLogout += OnAfterApplicationLogout;
            IOnlineManager13 online13 = APEnvironment.OnlineMgr as IOnlineManager13;
            if (online13 != null)
            {
                online13.AfterDeviceLogout += OnAfterDeviceLogout;
                online13.OperatingStateChanged += OnApplicationStateChanged;
            }
        }
    }
}
