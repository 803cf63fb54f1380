/*
 * Keeps the generated IEC 61850 code in step with the project. Once all system instances exist, it
 * hooks the object add, modify, remove and rename events, compile, save, login and project
 * switching, and the login command's execution. Object events on the target device latch
 * _requestGenerateCode only when they touch the IEC 61850 server device, the generated POU folder
 * or a generated task. Compile, save and login each consume the flag once. If a server device
 * exists they run the generation command; otherwise they delete the generated folder and tasks.
 * Renames of generated objects are refused.
 */
using System;
using System.Linq;
using CodeBase.Extensions;
using CodeBase.Guids;
using CodeObject;
using Hadron.Bindings;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace Hadron.Iec61850
{
    [TypeGuid("{F0768B27-CDFB-4BAD-AF4B-68C5AD3E7CDD}")]
    [SystemInterface("Hadron.Iec61850.GenerateCode")]
    public class GenerateCode
    {
        /// <summary>
        /// Set by object events and cleared only by Generate61850CodeIfRequested or by closing the
        /// project. It stays set across any number of changes, so generation runs once per batch of
        /// edits.
        /// </summary>
        private bool _requestGenerateCode;
        /// <summary>
        /// True only right after a switch from no project to a project. While it is false, object
        /// events never request generation.
        /// </summary>
        private bool _isProjectLoaded;
        /// <summary>
        /// True from the login command's executing event until its executed or exception event.
        /// While it is set, changes to the server device alone do not request generation.
        /// </summary>
        private bool _isOverLoginCommand;

        public GenerateCode()
        {
            // Subscriptions are deferred until every system instance exists, because the handler
            // attaches to engine, object manager and command manager events.
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        /// <summary>
        /// Gets the IEC61850 server instance (a.k.a. device) in the current project.
        /// </summary>
        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        public static IMetaObjectStub Iec61850ServerInstance
        {
            get
            {
                // Returns null when no primary project is open. Otherwise it returns the first
                // object, in GetAllObjects order, that IsIec61850ServerDevice accepts, or null if
                // none does. Each read rescans every object in the project.
                var project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project == null)
                {
                    return null;
                }

                var projectHandle = project.Handle;
                return SystemInstances.ObjectMgr.GetAllObjects(project.Handle).Select(objectGuid => new { objectGuid, mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid) }).Where(a => IsIec61850ServerDevice(a.mos)).Select(a => a.mos).FirstOrDefault();
            }
        }

        /// <summary>
        /// Runs the IEC 61850 code generation command with an empty argument array. The cast
        /// requires the command manager to implement ICommandManager2.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        private static void GenerateIec61850Code()
        {
            ((SystemInstances.Engine.CommandManager as ICommandManager2)).ExecuteCommand(CommandGuids.Iec61850GenerateCodeCommand, new string[0]);
        }

        /// <summary>
        /// Removes the IEC 61850 code folder and the main program.
        /// </summary>
        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static void RemoveIec61850Code()
        {
            // Called only from Generate61850CodeIfRequested after its non-null project check, so
            // project is used here without a check. The folder search starts at the active
            // application's node.
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            var projectHandle = project.Handle;
            var projectStructure = (SystemInstances.ObjectMgr as IObjectManager8).GetProjectStructure(projectHandle) as IProjectStructure6;
            var appNode = projectStructure.FindNode(project.ActiveApplication, true);
            var projectNodes = appNode.GetNodes();

            // remove IEC61850 Generated POUs subfolder
            foreach (var projectNode in projectNodes)
            {
                // Only nodes returned by the application node's GetNodes are checked. The name
                // test ignores case.
                if (IsIec61850Folder(projectNode))
                {
                    projectStructure.RemoveNodes(new IPSNode[] { projectNode });

                    // there should only be one subfolder named "IEC61850 Generated POUs"
                    break;
                }
            }

            // remove main program(s) and corresponding task(s)
            foreach (var objectGuid in SystemInstances.ObjectMgr.GetAllObjects(projectHandle))
            {
                // Skips GUIDs that no longer exist when the loop reaches them, so
                // GetMetaObjectStub is only asked about live objects.
                if (!SystemInstances.ObjectMgr.ExistsObject(projectHandle, objectGuid))
                {
                    continue;
                }

                // Removal goes by name prefix alone. For example, objects named 'IEC61850Task_1'
                // or 'iec61850taskMain' are removed wherever they sit in the project.
                if (IsIec61850GeneratedTask(SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)))
                {
                    SystemInstances.ObjectMgr.RemoveObject(projectHandle, objectGuid);
                }
            }
        }

        private static bool IsIec61850Folder(IPSNode node)
        {
            // Requires a folder node whose GetName(false) equals the generated folder name,
            // ignoring case. A non-folder node with that name does not count.
            return node.IsFolder && node.GetName(false).Equals("IEC61850 Generated POUs", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Is specified device the IEC61850 server?
        /// </summary>
        private static bool IsIec61850ServerDevice(IMetaObjectStub mos)
        {
            // Only device objects are examined. The identification comes from the first property
            // that implements IDeviceProperty, and its Id must equal the fixed id string exactly
            // (ordinal, case-sensitive). With no such property the result is false.
            if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                var deviceIdentification = mos.Properties.Select(property => new
                    {
                        property,
                        deviceProperty = property as IDeviceProperty
                    }).Where(a => a.deviceProperty != null).Select(a => a.deviceProperty.DeviceIdentification).FirstOrDefault();
                if ((deviceIdentification != null) && (deviceIdentification.Id == "160E 0001"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Overload for callers that have only a project handle and an object GUID, such as the
        /// rename handler.
        /// </summary>
        private static bool IsIec61850GeneratedTask(int projectHandle, Guid objectGuid)
        {
            return IsIec61850GeneratedTask(SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid));
        }

        private static bool IsIec61850GeneratedTask(IMetaObjectStub mos)
        {
            // Matches any object type, not only tasks. A name like 'Iec61850TaskMain' passes
            // because the prefix test ignores case.
            return mos.Name.StartsWith("IEC61850Task", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns whether the specified object is considered IEC61850 code (= one of our
        /// elrevia code files in the IEC61850 POUs folder created automatically on code generation)
        /// </summary>
        private static bool IsIec61850GeneratedCode(int projectHandle, Guid objectGuid)
        {
            // Walks from the object's node up through ParentNode, so objects nested at any depth
            // inside the generated folder count. An object with no node, or one outside the
            // folder, gives false.
            var projectStructure = (SystemInstances.ObjectMgr as IObjectManager8).GetProjectStructure(projectHandle) as IProjectStructure6;
            var node = projectStructure.FindNode(objectGuid, true);
            while (node != null)
            {
                if (IsIec61850Folder(node))
                {
                    return true;
                }

                node = node.ParentNode;
            }

            return false;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1001:CommasMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible.")]
        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            // Compile, login and save are where a pending request is consumed. Add, modify and
            // remove can set it, and rename can veto the change.
            AP.EventMgr.BeforeCompile += OnBeforeCompile;
            SystemInstances.OnlineMgr.BeforeApplicationLogin += OnBeforeApplicationLogin;
            SystemInstances.ObjectMgr.ObjectAdded += OnObjectAdded;
            SystemInstances.ObjectMgr.ObjectModified += OnObjectModified;
            SystemInstances.ObjectMgr.ObjectRemoving += OnObjectRemoving;
            SystemInstances.ObjectMgr.ObjectRenaming += OnObjectRenaming;
            SystemInstances.ObjectMgr.ProjectSaving += OnProjectSaving;

            var commandManager = (SystemInstances.Engine.CommandManager as ICommandManager7);
            // These three lambdas track whether the login command is running, and other commands
            // leave the flag untouched. The exception case resets the flag so that a failed login
            // does not keep suppressing server-device triggers.
            commandManager.CommandExecuting += (object s, CommandExecutingEventArgs args) => UpdateLoginCommandState(args, true);
            commandManager.CommandExecuted += (object s, CommandExecutedEventArgs args) => UpdateLoginCommandState(args, false);
            commandManager.CommandRaisedException += (object s, CommandExceptionEventArgs args) => UpdateLoginCommandState(args, false);

            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
        }

        private void UpdateLoginCommandState(AbstractCommandExecutionEventArgs e, bool value)
        {
            if (e.CommandGuid == CommandGuids.LoginActiveApplicationCommandGuid)
            {
                _isOverLoginCommand = value;
            }
        }

        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Example: opening a project from none sets _isProjectLoaded. Switching from project A
            // to project B clears it. Closing the project (newProject null) clears both it and any
            // pending request.
            _isProjectLoaded = (oldProject == null) && (newProject != null);
            _requestGenerateCode &= (newProject != null);
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            EvaluateIfRequestGenerateCode(e.ProjectHandle, e.ObjectGuid);
        }

        private void EvaluateIfRequestGenerateCode(int projectHandle, Guid objectGuid)
        {
            var deviceIdentification = Finder.GetPlcDeviceIdentificationFrom(Stubber.ToStub(AP.PrimaryProject, objectGuid));
            // When the IsDevice check fails for the identification found from the object GUID, the
            // event is ignored.
            var projectIsDevice = AP.NextoHX.Looks.Target.IsDevice(deviceIdentification);
            if (projectIsDevice)
            {
                var metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                // Uses |= so an earlier request is never cleared here. Example: with a project
                // loaded and no login running, modifying the server device sets the flag. During
                // login that same edit does not, but editing generated code or a generated task
                // still does.
                _requestGenerateCode |= _isProjectLoaded && ((IsIec61850ServerDevice(metaObject) && !_isOverLoginCommand) || IsIec61850GeneratedCode(projectHandle, objectGuid) || IsIec61850GeneratedTask(metaObject));
            }
        }

        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            EvaluateIfRequestGenerateCode(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            EvaluateIfRequestGenerateCode(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            var deviceIdentification = Finder.GetPlcDeviceIdentificationFrom(Stubber.ToStub(AP.PrimaryProject, e.ObjectGuid));
            var projectIsDevice = AP.NextoHX.Looks.Target.IsDevice(deviceIdentification);
            // Cancels the rename with a localized exception. A renamed task could lose the name
            // prefix that detection and removal both rely on.
            if (projectIsDevice && (IsIec61850GeneratedCode(e.ProjectHandle, e.ObjectGuid) || IsIec61850GeneratedTask(e.ProjectHandle, e.ObjectGuid)))
            {
                e.Cancel(new Exception(Strings.Iec61850GenerateCode_CannotRename));
            }
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            var deviceIdentification = Finder.GetPlcDeviceIdentificationFrom(Stubber.ToStub(AP.PrimaryProject, e.ApplicationGuid));
            var projectIsDevice = AP.NextoHX.Looks.Target.IsDevice(deviceIdentification);
            if (projectIsDevice)
            {
                // Consumes any pending request so that regeneration or removal happens before
                // compilation proceeds.
                Generate61850CodeIfRequested();
            }
        }

        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            // Unlike the other handlers, this checks every PLC device in the project and generates
            // if any of them passes the IsDevice check.
            if (Finder.GetAllPlcsDevices().Where(device => {
            var deviceIdentification = Finder.GetPlcDeviceIdentificationFrom(device);
            return AP.NextoHX.Looks.Target.IsDevice(deviceIdentification);
        }).Any())
            {
                Generate61850CodeIfRequested();
            }
        }

        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            var deviceIdentification = Finder.GetPlcDeviceIdentificationFrom(Stubber.ToStub(AP.PrimaryProject, e.ObjectGuid));
            var projectIsDevice = AP.NextoHX.Looks.Target.IsDevice(deviceIdentification);
            if (projectIsDevice)
            {
                // Read once and kept for the editor lookup, because each access rescans all
                // project objects. With no server device, login continues without generating, and
                // a pending request stays set.
                var iec61850ServerInstance = Iec61850ServerInstance;
                if (iec61850ServerInstance != null)
                {
                    // The server device's open editor is saved first so its unsaved changes reach
                    // the object before generation reads it.
                    var editor = SystemInstances.Engine.EditorManager.GetCurrentEditor(iec61850ServerInstance.ProjectHandle, iec61850ServerInstance.ObjectGuid);
                    if (editor != null)
                    {
                        // #2936 - save the editor (if any) of the IEC device
                        editor.Save(true);
                    }

                    Generate61850CodeIfRequested();
                }
            }
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private void Generate61850CodeIfRequested()
        {
            // Without a pending request nothing happens. With one, a present server device
            // triggers generation, an absent one triggers removal of the generated folder and
            // tasks, and no project does nothing. The flag is cleared in all three cases.
            if (_requestGenerateCode)
            {
                var project = SystemInstances.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    if (Iec61850ServerInstance != null)
                    {
                        GenerateIec61850Code();
                    }
                    else
                    {
                        RemoveIec61850Code();
                    }
                }
                _requestGenerateCode = false;
            }
        }
    }
}
