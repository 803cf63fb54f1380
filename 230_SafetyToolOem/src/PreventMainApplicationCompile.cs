/*
 * Keeps the application of the first top-level device from being the compile target. When a
 * project becomes primary with that application set as active, the active application is moved to
 * the first application object found below the first device identified as "00CE 3810", if there is
 * one. Before each compile of that same application, an error naming the set-active-application
 * command is added to the compilation messages. Both handlers are attached only after all system
 * instances are created.
 */
namespace SafetyToolOem
{
    using System;
    using System.Globalization;
    using System.Linq;

    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    [TypeGuid("7f2e85c7-c9a2-41f8-919f-168b91bc04d5")]
    [SystemInterface("SafetyToolOem.PreventActiveProjectChange")]
    public sealed class PreventMainApplicationCompile
    {
        private static readonly Guid _setActiveApplicationCommandGuid = new Guid("{7e8c3a96-bbf1-441a-b6a2-aa0a08954a76}");

        public PreventMainApplicationCompile()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += (s, e) =>
                {
                    AP.Projects.AfterPrimaryProjectSwitched += OnAfterPrimaryProjectSwitched;
                    AP.LanguageModelMgr.BeforeCompile += this.OnBeforeCompile;
                };
        }

        /// <summary>
        /// Assumes the node's object implements IIoProvider; if it does not, the cast throws
        /// InvalidCastException.
        /// </summary>
        private static Guid GetApplicationGuid(IPSNode node)
        {
            Guid applicationGuid = ((IIoProvider)node.GetObject(false)).GetApplication().ObjectGuid;
            return applicationGuid;
        }

        private void OnAfterPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject != null)
            {
                // An active application equal to Guid.Empty leaves the project untouched.
                var userSettingsUnset = newProject.ActiveApplication == Guid.Empty;
                var safetyLogicController = DeviceHelper.GetTopLevelDevices(newProject.Handle).FirstOrDefault();
                if (!userSettingsUnset && safetyLogicController != null)
                {
                    var safetyApplication = newProject.ActiveApplication == GetApplicationGuid(safetyLogicController);
                    if (safetyApplication)
                    {
                        var gataway = DeviceHelper.GetDevicesStubs("00CE 3810", newProject.Handle, null).FirstOrDefault();
                        if (gataway != null)
                        {
                            // GetDescendants(false) and the IsAssignableFrom test keep only stubs
                            // whose object type implements IApplicationObject; the first one
                            // becomes active, and with none found the setting stays as it was.
                            var apps = gataway
                                .GetDescendants(false)
                                .Where(
                                    stub =>
                                    typeof(IApplicationObject).IsAssignableFrom(
                                        stub.ObjectType));
                            var app = apps.FirstOrDefault();
                            if (app != null)
                            {
                                newProject.ActiveApplication = app.ObjectGuid;
                            }
                        }
                    }
                }
            }
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            IProject project = AP.Projects.PrimaryProject;

            var safetyLogicController = DeviceHelper.GetTopLevelDevices(project.Handle).FirstOrDefault();
            // Only a compile of the first top-level device's application is flagged; other
            // applications compile without this message. The error is recorded with Severity.Error
            // and position values -1, 0, 0, rather than by cancelling the event.
            if (safetyLogicController != null && e.ApplicationGuid == GetApplicationGuid(safetyLogicController))
            {
                string setActiveApplicationCommandName = SystemInstances.Engine.CommandManager.GetCommand(_setActiveApplicationCommandGuid).Name;
                string message = string.Format(CultureInfo.InvariantCulture, Strings.PreventMainApplicationCompile_ErrorMessage, setActiveApplicationCommandName);
                AP.CompilationMessages.AddMessage(project.Handle, e.ApplicationGuid, message, Severity.Error, -1, 0, 0);
            }
        }
    }
}
