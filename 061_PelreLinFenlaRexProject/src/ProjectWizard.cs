/*
 * Builds a new project through a wizard. It creates the project, asks before overwriting one
 * already on disk, and shows a dialog that picks a device and an implementation object factory. It
 * then adds the device and fills its PLC logic with an application, a PLC_PRG program, a task
 * configuration and the Standard library placeholder. Each Normalize step first searches the
 * children of its parent object and adds a new object only when no matching child exists, so
 * objects the device already brings are reused. All object changes after the dialog run inside one
 * undo compound action.
 */
namespace PelreLin.FenlaRex.Project
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.PlcLogicObject;
    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.VarDeclObject;
    using PELTELOR.ElreVia.TaskConfig;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.ImplementationObject;

    /// <summary>
    /// Creates a new project from wizard
    /// </summary>
    [TypeGuid("{D6C8F707-E8D3-467C-9F69-ACB8C32CE55A}")]
    internal partial class ProjectWizard : IProjectWizard
    {
        #region Public methods

        /// <summary>
        /// Returns null when creation fails, when the user declines the overwrite prompt or cancels
        /// the dialog, or when the dialog left the device or factory unset; in each of the last
        /// three cases the created project is closed first.
        /// </summary>
        public IProject Execute(string stProjectName, string stProjectLocation)
        {
            IProject project = APEnvironment.Engine.Projects.CreateProject(stProjectLocation, stProjectName, ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel);
            if (project == null)
                return null;

            // The prompt defaults to No, so only an explicit Yes continues over an existing
            // project file; the message key identifies this prompt to the message service.
            if (AuthFile.Exists(project.Path) && (MessageService.Prompt(Resources.Resource.POP_MSG_PROJECT_ALREADY_EXISTS, PromptChoice.YesNo, PromptResult.No, MESSAGE_KEY_PROJECT_ALREADY_EXISTS) != PromptResult.Yes))
            {
                project.Close();
                return null;
            }

            // The dialog supplies the device description and implementation object factory used
            // below; any result other than OK closes the project.
            ProjectWizardPage wizardPage = new ProjectWizardPage();
            if (wizardPage.ShowDialog(APEnvironment.FrameForm) != System.Windows.Forms.DialogResult.OK)
            {
                project.Close();
                return null;
            }

            // Stop if the device description or the implementation object factory are not initialized
            if (wizardPage.DeviceDescription == null || wizardPage.ImplementationObjectFactory == null)
            {
                project.Close();
                return null;
            }

            // Every object added from here on belongs to one compound action, so a single undo
            // reverts the whole setup; the finally block ends the action even when a step throws
            // or the early return below runs.
            IUndoManager undoManager = ObjectManager.GetUndoManager(project.Handle);
            try
            {
                undoManager.BeginCompoundAction(string.Empty);

                //Create controller
                IDeviceIdentification deviceIdentification = wizardPage.DeviceDescription.DeviceIdentification;
                IDeviceObject deviceObj = CreateDeviceObj(deviceIdentification);

                //Add controller to project
                Guid plcLogicGuid = GetPLCLogicGuid(deviceObj, project);
                // An empty GUID means the added device has no PLC logic child; the project is then
                // returned with only the device and a warning, and no application, program, task
                // configuration or library is added.
                if (plcLogicGuid.Equals(Guid.Empty))
                {
                    MessageService.Warning(Resources.Resource.WARNING_MSG_DEVICE_TYPE_NOT_PROGRAMMABLE, MESSAGE_KEY_DEVICE_TYPE_NOT_PROGRAMMABLE);
                    return project;
                }

                string applicationName = GetApplicationNameFromTargetSettings(deviceIdentification);
                Guid applicationGuid = NormalizeApplication(applicationName, project.Handle, plcLogicGuid);
                // The normalized application becomes the project's active application, and the
                // program, task configuration and library placeholder below are all placed under
                // this GUID.
                project.ActiveApplication = applicationGuid;

                NormalizePLCPRG(project.Handle, wizardPage, applicationGuid);

                // The task configuration GUID, whether found or newly added, is passed on to
                // NormalizeMainTask.
                Guid taskConfigGuid = NormalizeTaskConfig(project.Handle, applicationGuid);
                NormalizeMainTask(project.Handle, taskConfigGuid);

                // Loads the placeholder library "Standard" with the default resolution "Standard,
                // * (System)" into the new application, passing an empty GUID and false for the
                // remaining arguments.
                APEnvironment.LibraryLoader.LoadPlaceholderLibrary(STANDARD_PLACEHOLDER_NAME, STANDARD_PLACEHOLDER_DEFAULT_RESOLUTION, project.Handle, applicationGuid, Guid.Empty, false);


            }
            finally
            {
                undoManager.EndCompoundAction();
            }

            return project;
        }


        #endregion



        #region Private methods

        /// <summary>
        /// Normalizes the task config.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="applicationGuid">The application GUID.</param>
        private Guid NormalizeTaskConfig(int handle, Guid applicationGuid)
        {
            // Takes the first child of the application whose object type implements
            // ITaskConfigObject; only if none exists is a new task configuration named "Task
            // Configuration" added under the application, with -1 as the last argument.
            Guid taskConfigGUID = Guid.Empty;
            IMetaObjectStub objStub = ObjectManager.GetMetaObjectStub(handle, applicationGuid);
            foreach (var subObjGuid in objStub.SubObjectGuids)
            {
                if (typeof(ITaskConfigObject).IsAssignableFrom(ObjectManager.GetMetaObjectStub(handle, subObjGuid).ObjectType))
                {
                    taskConfigGUID = subObjGuid;
                    break;
                }
            }

            if (taskConfigGUID == Guid.Empty)
            {
                IObject taskConfigObj = APEnvironment.TaskConfigObject;
                taskConfigGUID = ObjectManager.AddObject(handle, applicationGuid, Guid.NewGuid(), taskConfigObj, TASK_CONFIGURATION, -1);
            }
            return taskConfigGUID;
        }

        /// <summary>
        /// Normalizes the PLC PRG.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="wizardPage">The wizard page.</param>
        /// <param name="applicationGUID">The application GUID.</param>
        private void NormalizePLCPRG(int handle, ProjectWizardPage wizardPage, Guid applicationGUID)
        {
            // A child counts as the existing program only if it is named exactly PLC_PRG
            // (case-sensitive Equals) and its type implements IPOUObject; a POU with another name
            // or a non-POU named PLC_PRG does not match.
            Guid pLCPRG = Guid.Empty;
            IMetaObjectStub applicationStub = ObjectManager.GetMetaObjectStub(handle, applicationGUID);
            foreach (var subObjGuid in applicationStub.SubObjectGuids)
            {
                IMetaObjectStub stub = ObjectManager.GetMetaObjectStub(handle, subObjGuid);

                if (stub.Name.Equals(PLC_PROGRAM) && typeof(IPOUObject).IsAssignableFrom(stub.ObjectType))
                {
                    pLCPRG = subObjGuid;
                    break;
                }
            }

            if (pLCPRG == Guid.Empty)
            {
                // A new POU gets the PLC_PRG declaration text and an implementation from the
                // factory chosen in the wizard; the cast requires the POU's interface to be an
                // ITextVarDeclObject.
                IPOUObject pouObject = APEnvironment.POUObject;
                ((ITextVarDeclObject)pouObject.Interface).TextDocument.Text = POU_PLC_PRG_INTERFACE;
                pouObject.Implementation = wizardPage.ImplementationObjectFactory.Create();

                pLCPRG = ObjectManager.AddObject(handle, applicationGUID, Guid.NewGuid(), pouObject, PLC_PROGRAM, -1);

                // Factories that also implement IImplementationObjectFactory3 are notified only
                // after AddObject, because ObjectCreated takes the project handle and the GUID of
                // the stored program.
                if (wizardPage.ImplementationObjectFactory is IImplementationObjectFactory3)
                    (wizardPage.ImplementationObjectFactory as IImplementationObjectFactory3).ObjectCreated(handle, pLCPRG);
            }
        }

        /// <summary>
        /// Normalizes the application.
        /// </summary>
        /// <param name="applicationName">Name of the application.</param>
        /// <param name="projHandle">The project handle.</param>
        /// <param name="plcLogicGuid">The PLC logic GUID.</param>
        private Guid NormalizeApplication(string applicationName, int projHandle, Guid plcLogicGuid)
        {
            // Uses the first application-typed child of the PLC logic. If its name differs from
            // applicationName it is renamed; if renaming throws, the exception is swallowed and
            // the child is kept under its old name.
            Guid applicationGUID = Guid.Empty;
            IMetaObjectStub plcLogicStub = ObjectManager.GetMetaObjectStub(projHandle, plcLogicGuid);
            foreach (var subObjGuid in plcLogicStub.SubObjectGuids)
            {
                IMetaObjectStub stub = ObjectManager.GetMetaObjectStub(projHandle, subObjGuid);

                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                {
                    if (stub.Name != applicationName)
                    {
                        try
                        {
                            ObjectManager.RenameObject(stub.ProjectHandle, stub.ObjectGuid, applicationName);
                        }
                        catch
                        {
                        }
                    }
                    applicationGUID = subObjGuid;
                    break;
                }
            }

            // Only when the PLC logic has no application child is a new application added under it
            // with applicationName.
            if (applicationGUID == Guid.Empty)
            {
                IObject application = APEnvironment.ApplicationObject;
                applicationGUID = ObjectManager.AddObject(projHandle, plcLogicGuid, Guid.NewGuid(), application, applicationName, -1);
            }
            return applicationGUID;
        }

        /// <summary>
        /// Gets the PLC logic GUID.
        /// </summary>
        /// <param name="deviceObj">The device object.</param>
        /// <param name="project">The project.</param>
        private Guid GetPLCLogicGuid(IDeviceObject deviceObj, IProject project)
        {
            Guid deviceGuid;
            // When the naming-rule option is true the device is added as "Device", otherwise as
            // "Controller_1", both with an empty parent GUID; reading the option also stores its
            // default of false when it is absent.
            if (OptionsHelper.EnableCDSNamingRule)
            {
                deviceGuid = ObjectManager.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), deviceObj, DEFAULT_DEVICE_NAME, -1);
            }
            else
            {
                deviceGuid = ObjectManager.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), deviceObj, DEFAULT_DEVICE_NAME_NEW_NAMING_RULE, -1);
            }

            // The device factory is notified with the stored device's handle and GUID before the
            // device's children are searched for the PLC logic.
            ObjectFactory.ObjectCreated(project.Handle, deviceGuid);

            Guid logicInstanceGuid = Guid.Empty;
            IMetaObjectStub metaObjectStub = ObjectManager.GetMetaObjectStub(project.Handle, deviceGuid);
            foreach (var subObjGuid in metaObjectStub.SubObjectGuids)
            {
                if (typeof(IPlcLogicObject).IsAssignableFrom(ObjectManager.GetMetaObjectStub(project.Handle, subObjGuid).ObjectType))
                {
                    logicInstanceGuid = subObjGuid;
                    break;
                }
            }
            // Returns Guid.Empty when no child of the device implements IPlcLogicObject, which
            // Execute reports as a device type that is not programmable.
            return logicInstanceGuid;
        }

        /// <summary>
        /// Creates the device object.
        /// </summary>
        /// <param name="deviceIdentification">The device identification.</param>
        private IDeviceObject CreateDeviceObj(IDeviceIdentification deviceIdentification)
        {
            // Module identifications pass their ModuleId as a fourth argument. Both branches hand
            // the numeric type over as a string and convert with "as", so a created object that is
            // not an IDeviceObject yields null.
            if (deviceIdentification is IModuleIdentification)
            {
                return ObjectFactory.Create(deviceIdentification.Type.ToString(), deviceIdentification.Id, deviceIdentification.Version, ((IModuleIdentification)deviceIdentification).ModuleId) as IDeviceObject;
            }
            else
            {
                return ObjectFactory.Create(deviceIdentification.Type.ToString(), deviceIdentification.Id, deviceIdentification.Version) as IDeviceObject;
            }
        }

        /// <summary>
        /// Gets the name of the application from target settings.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        private string GetApplicationNameFromTargetSettings(IDeviceIdentification deviceId)
        {
            // Example: if the device's settings give max_number_of_apps 1 and fixed_app_name
            // "App", the application is named "App"; with any other count, an empty fixed name or
            // a null identification it is named "Application".
            if (deviceId != null)
            {
                ITargetSettings settings = TargetSettingManager.Settings.GetTargetSettingsById(deviceId);
                object maxNumberOfAppsObj = LocalTargetSettings.MaxNumberOfApps.GetIntValue(settings);
                // Equals on the returned object is true only for a boxed int equal to 1.
                if (maxNumberOfAppsObj.Equals(1))
                {
                    string fixedAppName = LocalTargetSettings.FixedAppName.GetStringValue(settings);
                    if (fixedAppName != string.Empty)
                        return fixedAppName;
                }
            }
            return DEFAULT_APPLICATION_NAME;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the device factory.
        /// </summary>
        /// <value>The device factory.</value>
        protected IObjectFactory ObjectFactory
        {
            // Each property reads APEnvironment again on every access; ObjectFactory calls Create
            // on its provider each time, while the other three return a provider's Value.
            get { return APEnvironment.ObjectFactory; }
        }

        /// <summary>
        /// Gets the object manager.
        /// </summary>
        /// <value>The object manager.</value>
        protected IObjectManager20 ObjectManager
        {
            get { return APEnvironment.ObjectMgr; }
        }

        /// <summary>
        /// Gets the message service.
        /// </summary>
        /// <value>The message service.</value>
        protected IMessageServiceWithKeys MessageService
        {
            get { return APEnvironment.MessageService; }
        }

        /// <summary>
        /// Gets the target setting manager
        /// </summary>
        /// <value>The target setting manager.</value>
        protected ITargetSettingsManager TargetSettingManager
        {
            get { return APEnvironment.TargetSettingsMgr; }
        }
        #endregion

        #region Private members

        /// <summary>
        /// standard placeholder
        /// </summary>
        private readonly string STANDARD_PLACEHOLDER_NAME = "Standard";

        /// <summary>
        /// standard placeholder default resolution
        /// </summary>
        private readonly string STANDARD_PLACEHOLDER_DEFAULT_RESOLUTION = "Standard, * (System)";

        /// <summary>
        /// managed library manager GUID
        /// </summary>
        private static readonly Guid GUID_MANAGEDLIBRARYMANAGER = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");

        private static readonly Guid GUID_TASKOBJECTFACTORY = new Guid("{EBBE0F73-C9FF-42e3-9DF9-113EF094F267}");

        /// <summary>
        /// Application name 
        /// </summary>
        private readonly string DEFAULT_APPLICATION_NAME = "Application";

        /// <summary>
        /// Main task
        /// </summary>
        private readonly string MAIN_TASK = "MainTask";

        /// <summary>
        /// Task Configuration
        /// </summary>
        private readonly string TASK_CONFIGURATION = "Task Configuration";

        /// <summary>
        /// Message key project already exists
        /// </summary>
        private readonly string MESSAGE_KEY_PROJECT_ALREADY_EXISTS = "ProjectAlreadyExists";

        /// <summary>
        /// Device name
        /// </summary>
        private readonly string DEFAULT_DEVICE_NAME = "Device";

        /// <summary>
        /// Device name applying new naming rule
        /// </summary>
        private readonly string DEFAULT_DEVICE_NAME_NEW_NAMING_RULE = "Controller_1";

        /// <summary>
        /// Device type not programmable 
        /// </summary>
        private readonly string MESSAGE_KEY_DEVICE_TYPE_NOT_PROGRAMMABLE = "DeviceTypeNotProgrammable";

        // PLC_PRG
        private readonly string PLC_PROGRAM = "PLC_PRG";

        /// <summary>
        /// The declaration text uses CRLF line breaks: PROGRAM PLC_PRG followed by an empty VAR ...
        /// END_VAR block.
        /// </summary>
        private readonly string POU_PLC_PRG_INTERFACE = "PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR";

        /// <summary>
        /// The interval is written as an IEC 61131-3 time literal for 200 milliseconds.
        /// </summary>
        private readonly string DEFAULT_TASK_INTERVAL = "T#200ms";
        private static readonly Guid TaskCallObjectGuid = new Guid("{413E2A7D-ADB1-4D2C-BE29-6AE6E4FAB820}");
        #endregion
    }
}
