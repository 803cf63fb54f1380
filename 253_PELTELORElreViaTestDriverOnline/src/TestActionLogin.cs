/*
 * Describes and validates the configuration of the login test action and provides helpers for it.
 * It holds the configuration keys and their allowed values, one description per key for the test
 * manager, and a single LoginPage editor page, and it checks a configured action, adding one
 * message for each failing parameter. The helpers probe the multiple download command for the keep
 * argument, build a dotted name from application and device ancestors, and bring an online
 * application into run or stop state: they first wait until its reported state can be trusted,
 * then send the command and wait for the target state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverOnline.ConfigPages;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    partial class TestActionLogin : TestActionBase
    {
        public TestActionLogin()
            : base()
        {
        }

        #region Parameters

        public const string VERB = "Login";

        #region Configuration

        public const string CFG_ONLINE_CHANGE = "OnlineChange";
        public const string CFG_DELETE_UNKNOWN_APPS = "DeleteUnknownApps";
        public const string CFG_LOGIN_USERNAME = "LoginUsername";
        public const string CFG_LOGIN_PASSWORD = "LoginPassword";
        public const string CFG_ALLOW_REINIT_PERS_VARS = "AllowReinitPersVars";

        /// <summary>
        /// Online-change arguments in key=value form; the keep variant has the same field name that
        /// CheckMultipleDownloadCommandSupportsOLCKeep looks for on the download command.
        /// </summary>
        internal static readonly String ARG_ONLINE_CHANGE_TRY = "online-change=try";
        internal static readonly String ARG_ONLINE_CHANGE_FORCE = "online-change=force";
        internal static readonly String ARG_ONLINE_CHANGE_NEVER = "online-change=never";
        internal static readonly String ARG_ONLINE_CHANGE_KEEP = "online-change=keep";

        public const string ONLINECHANGE_NO = "Never";
        public const string ONLINECHANGE_TRY = "Try";
        public const string ONLINECHANGE_ALWAYS = "Force";
        public const string ONLINECHANGE_KEEP = "Keep";

        /// <summary>
        /// Values of the ApplicationState setting; ValidateConfiguration accepts exactly these
        /// three, compared with ordinal, case-sensitive string equality.
        /// </summary>
        public const string APPSTATE_START = "Start";
        public const string APPSTATE_KEEP = "Keep";
        public const string APPSTATE_STOP = "Stop";

        #endregion

        #endregion

        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get 
            {
                return _configDescriptions; 
            }
        }

        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[]
            {
                new LoginPage(action),
            };
        }

        /// <summary>
        /// One description per configuration key, six in all, including ApplicationState from the
        /// base class; the field initializer builds the array per instance.
        /// </summary>
        ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[] {
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_ONLINE_CHANGE, Strings.Description_CFG_ONLINE_CHANGE),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_APPLICATION_STATE, Strings.Description_CFG_APPLICATION_STATE),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_DELETE_UNKNOWN_APPS, Strings.Description_CFG_DELETE_UNKNOWN_APPS),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_LOGIN_USERNAME, Strings.Description_CFG_LOGIN_USERNAME),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_LOGIN_PASSWORD, Strings.Description_CFG_LOGIN_PASSWORD),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_ALLOW_REINIT_PERS_VARS, Strings.Description_CFG_ALLOW_REINIT_PERS_VARS) };

        /// <summary>
        /// Raises TestPreconditionsException, with a distinct message for each case, when the
        /// multiple download command is not registered or its type has no keep argument field.
        /// </summary>
        private static void CheckMultipleDownloadCommandSupportsOLCKeep()
        {
            var cmd = APEnvironment.Engine.CommandManager.GetCommand(Guids.MultipleDownloadCommand);
            if(cmd == null)
                throw new TestPreconditionsException(Strings.Error_MultipleDownloadCommandNotFound);
            // Reflection looks for a static non-public field on the command's runtime type;
            // without FlattenHierarchy, static fields of base classes are not found, so the field
            // must be declared on that type itself.
            if(cmd.GetType().GetField("ARG_ONLINE_CHANGE_KEEP", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic) == null)
                throw new TestPreconditionsException(Strings.Error_MultipleDownloadCommandDoesNotSupportOLCKeep);
        }

        /// <summary>
        /// Gets the dotted hierarchical name of the specified object.
        /// </summary>
        /// <param name="objectGuid">The object GUID.</param>
        /// <returns>points through names of all parent application or device objects, 
        /// non application/device objects are omitted</returns>
        private string GetDevicePrefixedApplicationName(Guid objectGuid)
        {
            // Example: for an application App below a folder below device Dev, App is inserted
            // first, the folder is skipped, then Dev. is prepended, giving Dev.App.
            StringBuilder sb = new StringBuilder();
            while (objectGuid != Guid.Empty)
            {
                var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid);
                // Only objects whose type implements the application or device interface add a
                // name; other ancestors are passed through without one.
                if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaObjectStub.ObjectType)
                    || typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    if (sb.Length == 0)
                        sb.Insert(0, metaObjectStub.Name);
                    else
                        sb.Insert(0, metaObjectStub.Name + ".");
                }
                // Climbs to the parent; the loop ends once the parent GUID is Guid.Empty.
                objectGuid = metaObjectStub.ParentObjectGuid;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Brings the application into run state. A run reading first waits for a state change
        /// event or at least one monitoring cycle; any other reading waits up to 60 seconds for a
        /// known state and throws TimeoutException if none arrives.
        /// </summary>
        private void start(IOnlineApplication onlineApp)
        {
            var state = onlineApp.ApplicationState;
            if (state == ApplicationState.run)
            {
                // Running -> wait for actual state change
                WaitForApplicationStateChanged(onlineApp);
            }
            else
            {
                // wait until application state is known
                WaitForCondition(() => onlineApp.ApplicationState != ApplicationState.unknown);
            }
            state = onlineApp.ApplicationState;
            // None, stop and halt_on_bp are started and then awaited until run; any other state,
            // such as run, is left alone without a call.
            if (state == ApplicationState.none || state == ApplicationState.stop || state == ApplicationState.halt_on_bp)
            {
                onlineApp.Start();
                WaitForCondition(
                    () => onlineApp.ApplicationState == ApplicationState.run);
            }
        }

        /// <summary>
        /// Mirror of start: a stop reading first waits for a state change or one monitoring cycle,
        /// and any other reading waits until the state is known.
        /// </summary>
        private void stop(IOnlineApplication onlineApp)
        {
            var state = onlineApp.ApplicationState;
            if (state == ApplicationState.stop)
            {
                // Stopped -> wait for actual state change
                WaitForApplicationStateChanged(onlineApp);
            }
            else
            {
                // wait until application state is known
                WaitForCondition(() => onlineApp.ApplicationState != ApplicationState.unknown);
            }
            state = onlineApp.ApplicationState;
            // Stop is sent only from a known state that is neither stop nor halt_on_bp, so an
            // application halted at a breakpoint counts as already stopped; the wait then requires
            // exactly stop.
            if(state != ApplicationState.unknown && state != ApplicationState.stop && state != ApplicationState.halt_on_bp)
            {
                onlineApp.Stop();
                WaitForCondition(
                    () => onlineApp.ApplicationState == ApplicationState.stop);
            }
        }

        /// <summary>
        /// Collects a message for each failing check and returns an empty list when the
        /// configuration is valid.
        /// </summary>
        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
            List<IMessage> vMessages = new List<IMessage>();

            IConfigurationMessage msg;
            if (!helper.ValidateStringParameterValue(action, CFG_ONLINE_CHANGE, true, out msg))
                vMessages.Add(msg);

            string sApplicationState;
            // The ApplicationState value must pass the helper's string check and also be Start,
            // Stop or Keep; an unknown value such as Run yields an error whose text ends with Run.
            if (helper.ValidateStringParameterValue(action, CFG_APPLICATION_STATE, true, out sApplicationState, out msg))
            {
                if (sApplicationState != APPSTATE_START && sApplicationState != APPSTATE_STOP && sApplicationState != APPSTATE_KEEP)
                    vMessages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_InvalidValueApplicationState
                        + sApplicationState, CFG_APPLICATION_STATE, sApplicationState));
            }
            else
                vMessages.Add(msg);

            if (!helper.ValidateBoolParameterValue(action, CFG_DELETE_UNKNOWN_APPS, out msg))
                vMessages.Add(msg);

            // Username and password are checked only when the configuration contains a username
            // key; a password without a username is not checked.
            if (action.Configuration.Contains(CFG_LOGIN_USERNAME))
            {
                if (!helper.ValidateStringParameterValue(action, CFG_LOGIN_USERNAME, true, out msg))
                    vMessages.Add(msg);

                if (!helper.ValidateStringParameterValue(action, CFG_LOGIN_PASSWORD, false, out msg))
                    vMessages.Add(msg);
            }

            if (!helper.ValidateBoolParameterValue(action, CFG_ALLOW_REINIT_PERS_VARS, out msg))
                vMessages.Add(msg);

            return vMessages;
        }
    }
}
