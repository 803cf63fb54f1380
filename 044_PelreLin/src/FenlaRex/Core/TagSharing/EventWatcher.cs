/*
 * Hooks host engine events once all system instances are available and forwards them to a
 * TagSharingService that it creates. Command, primary-project-switch, project-creation,
 * load-finished and save events are hooked at start. Object, compile, code-generation, download
 * and active-application events are hooked only after a qualifying project load, and they are
 * removed when the primary project switches away from an existing project. While a device-update
 * command with other than one batch argument is executing, IsDeviceUpdating mutes every per-object
 * and build handler. When that command completes, the service gets a single OnDeviceUpdated call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using System;

namespace PelreLin.FenlaRex.Core.TagSharing
{
    [TypeGuid("{BAC14517-51E1-4C98-8239-3ED98C5ACB10}")]
    [SystemInterface("PelreLin.FenlaRex.Core.TagSharing.EventWatcher")]
    public class EventWatcher : ISystemInstanceRequiresInitialization
    {
        #region constant

        /// <summary>
        /// Executing and executed commands are compared against this GUID to detect a device
        /// update.
        /// </summary>
        private static readonly Guid GUID_UPDATE_DEVICE_COMMAND = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");
        #endregion

        #region properties
        /// <summary>
        /// This project's ActiveApplicationChanged event gets hooked; it is replaced on a
        /// primary-project switch only when the new project is not null.
        /// </summary>
        private IProject CurrentProject { get; set; }
        /// <summary>
        /// Makes OnProjectLoadFinished add the project-level handlers at most once until
        /// unsubscribing clears the flag; adding them twice would make each handler fire twice.
        /// </summary>
        private bool IsSubcribedEvents { get; set; }
        private TagSharingService Service { get; set; }

        /// <summary>
        /// True only between the start and end of a qualifying update-device command; object,
        /// compile, download and active-application handlers return early while it is set.
        /// </summary>
        private bool IsDeviceUpdating { get; set; }
        #endregion

        #region implement interface
        public void OnAllSystemInstancesAvailable()
        {
            // Only a command manager implementing ICommandManager12 provides the executing and
            // executed events; with another type, IsDeviceUpdating stays false.
            if (SystemInstances.Engine.CommandManager is ICommandManager12 cmdManager)
            {
                cmdManager.CommandExecuting += OnCommandExecuting;
                cmdManager.CommandExecuted += OnCommandExecuted;
            }
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;

            APEnvironment.ObjectMgr.ProjectCreating += OnProjectCreating;
            APEnvironment.ObjectMgr.ProjectLoadFinished += OnProjectLoadFinished;

            APEnvironment.ObjectMgr.ProjectSaved += OnProjectSaved;
            // A repeated call keeps the existing service instead of creating another one.
            if (Service == null)
            {
                Service = new TagSharingService();
            }
        }

        private void OnCommandExecuted(
            object sender,
            CommandExecutedEventArgs e)
        {
            if (!IsDeviceUpdating)
            {
                return;
            }
            // Another command's completion must not clear the flag, so only the update command's
            // own completion ends the muted period.
            if (!e.CommandGuid.Equals(GUID_UPDATE_DEVICE_COMMAND))
            {
                return;
            }
            // The flag is cleared before the service is notified, so events raised during
            // OnDeviceUpdated are not muted.
            IsDeviceUpdating = false;
            Service.OnDeviceUpdated();
        }

        /// <summary>
        /// Runs for every command start, so each command that begins overwrites the flag. For
        /// example, the update command with one batch argument gives false, and with three it gives
        /// true.
        /// </summary>
        private void OnCommandExecuting(
            object sender,
            CommandExecutingEventArgs e)
        {
            //Exclude case in update all devices 
            IsDeviceUpdating = e.CommandGuid.Equals(GUID_UPDATE_DEVICE_COMMAND) && e.BatchArguments.Length != 1;
        }
        private void OnPrimaryProjectSwitched(
            IProject oldProject,
            IProject newProject)
        {
            // Unsubscribing also clears IsSubcribedEvents so the next load can subscribe again. It
            // detaches the old project's ActiveApplicationChanged handler because CurrentProject
            // still refers to the old project at this point.
            if (oldProject != null)
            {
                UnSubscribeProjectEventsEvents();
            }
            if (newProject != null)
            {
                // A null new project leaves CurrentProject pointing at the previous one.
                CurrentProject = newProject;
            }
            Service.OnPrimaryProjectSwitched();
        }

        private void OnProjectCreating(object sender, ProjectCreatingEventArgs e)
        {
            // Nothing in this class resets this flag.
            Service.IsCreating = true;
        }

        private void OnProjectLoadFinished(
            object sender,
            ProjectLoadFinishedEventArgs e)
        {
            var currentProjectHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();
            // -1 means there is no current project, so nothing is subscribed.
            if (currentProjectHandle == -1)
            {
                return;
            }
            if (IsSubcribedEvents)
            {
                return;
            }
            // Subscribes when the loaded project is the current one or has a larger handle. For
            // example, loaded 5 with current 3 subscribes, while loaded 2 with current 3 does not.
            if (e.ProjectHandle.Equals(currentProjectHandle)
                || NeedToInitEventsAndMetaWhenProjectCreated(e.ProjectHandle, currentProjectHandle))
            {
                SubscribeProjectEvents();
                Service.OnProjectLoadFinished();
            }
        }
        private void OnProjectSaved(object sender, ProjectSavedEventArgs e)
        {
            Service.OnSaved();
        }

        private void OnObjectRenamed(
            object sender,
            ObjectRenamedEventArgs e)
        {
            if (IsDeviceUpdating)
            {
                return;
            }
            Service.OnObjectRenamed(e.ProjectHandle, e.ObjectGuid, e.NewName);
        }
        private void OnObjectModified(
            object sender,
            ObjectModifiedEventArgs e)
        {
            if (IsDeviceUpdating)
            {
                return;
            }
            Service.OnObjectModified(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnObjectRemoved(
            object sender,
            ObjectRemovedEventArgs e)
        {
            if (IsDeviceUpdating)
            {
                return;
            }

            // Only the object GUID from the removed meta object is passed, with no project handle.
            Service.OnObjectRemoved(e.MetaObject.ObjectGuid);
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            if (IsDeviceUpdating)
            {
                return;
            }
            Service.OnObjectAdded(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnActiveApplicationChanged(IProject project)
        {
            if (IsDeviceUpdating)
            {
                return;
            }
            Service.OnActiveApplicationChanged(project);
        }

        private void OnAfterCompile(object sender, CompileEventArgs e)
        {
            if (IsDeviceUpdating)
            {
                return;
            }
            Service.OnAfterCompile(e.ApplicationGuid);
        }

        private void OnAfterGenerateCode(object sender, CompileEventArgs e)
        {
            if (IsDeviceUpdating)
            {
                return;
            }
            Service.OnAfterGenerateCode(e.ApplicationGuid);
        }

        private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            if (IsDeviceUpdating)
            {
                return;
            }
            Service.OnAfterApplicationDownload();
        }

        /// <summary>
        /// Must add the same handlers that UnSubscribeProjectEventsEvents removes, so a later
        /// switch detaches every one of them.
        /// </summary>
        private void SubscribeProjectEvents()
        {
            APEnvironment.LanguageModelMgr.AfterGenerateCode += OnAfterGenerateCode;
            APEnvironment.LanguageModelMgr.AfterCompile += OnAfterCompile;
            APEnvironment.OnlineMgr.AfterApplicationDownload += OnAfterApplicationDownload;
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
            APEnvironment.ObjectMgr.ObjectRenamed += OnObjectRenamed;
            APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
            // If CurrentProject is still null, the active-application event is not hooked for this
            // load.
            if (CurrentProject != null)
            {
                CurrentProject.ActiveApplicationChanged += OnActiveApplicationChanged;
            }
            IsSubcribedEvents = true;
        }
        private void UnSubscribeProjectEventsEvents()
        {
            APEnvironment.LanguageModelMgr.AfterGenerateCode -= OnAfterGenerateCode;
            APEnvironment.LanguageModelMgr.AfterCompile -= OnAfterCompile;
            APEnvironment.OnlineMgr.AfterApplicationDownload -= OnAfterApplicationDownload;
            APEnvironment.ObjectMgr.ObjectAdded -= OnObjectAdded;
            APEnvironment.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
            APEnvironment.ObjectMgr.ObjectModified -= OnObjectModified;
            APEnvironment.ObjectMgr.ObjectRenamed -= OnObjectRenamed;
            if (CurrentProject != null)
            {
                CurrentProject.ActiveApplicationChanged -= OnActiveApplicationChanged;
            }
            IsSubcribedEvents = false;
        }

        private bool NeedToInitEventsAndMetaWhenProjectCreated(
            int projectHandle,
            int currentProjectHandle)
        {
            // A handle larger than the current one is treated as a newly created project.
            return projectHandle > currentProjectHandle;
        }
        #endregion
    }
}
