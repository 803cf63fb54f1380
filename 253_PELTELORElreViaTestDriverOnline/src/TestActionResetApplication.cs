/*
 * Implements a test action that resets an online application with a configured ResetOption.
 * Execute parses the reset mode, resolves the application by name path in the primary project and
 * requires a logged-in IOnlineApplication5 on an IOnlineDevice5. It then disables all of the
 * application's breakpoints, single-cycles out of a breakpoint halt where allowed, and calls
 * Reset. ValidateConfiguration checks the same three entries that Execute reads, including that
 * the reset mode parses.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.TestDriverOnline.ConfigPages;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    class TestActionResetApplication : TestActionBase
    {
        #region Constants
        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_APPLICATION_NAME, Strings.Description_CFG_APPLICATION),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_RESET_MODE, Strings.Description_CFG_RESET_MODE),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_FORCE_IMMEDIATE_KILL, Strings.Description_CFG_FORCE_IMMEDIATE_KILL)
        };

        public const string VERB = "ResetApplication";
        public const string CFG_RESET_MODE = "ResetMode";
        public const string CFG_FORCE_IMMEDIATE_KILL = "ForceImmediateKill";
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
            return new ITestCaseConfiguratorPage[] { new ResetApplicationPage(action) };
        }

        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string stApplication = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_APPLICATION_NAME, true, inputArgs);
            string resetMode = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_RESET_MODE, true, inputArgs);
            // Read as a required bool; it only has an effect when the application is halted on a
            // breakpoint.
            bool forceImmediateKill = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_FORCE_IMMEDIATE_KILL, inputArgs);

            ResetOption choice;
            // Parsed before the project lookup, so an invalid mode fails as a precondition without
            // touching the online application; this overload is case-sensitive.
            if (!Enum.TryParse(resetMode, out choice))
                throw new TestPreconditionsException(Strings.Error_FailedToConvertResetMode);

            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

            // When the name path matches several applications, the first one returned is used.
            var appGuids = APEnvironment.TestExecutionHelper.GetObjectsByNamePath(primaryProject.Handle, stApplication, typeof(IApplicationObject));
            if (appGuids == null || appGuids.Length == 0)
                throw new TestPreconditionsException(String.Format(Strings.Error_Application0NotFound, stApplication));

            try
            {
                IOnlineApplication5 onlineApp = APEnvironment.OnlineMgr.GetApplication(appGuids[0]) as IOnlineApplication5;
                if (onlineApp == null)
                    throw new TestFailedException(Strings.Error_FailedToGetIOnlineApplication5Instance);
                if (!onlineApp.IsLoggedIn)
                    throw new TestFailedException(Strings.Error_NoLoginToApplication0, stApplication);

                // IOnlineDevice5 is needed for the HasProperty check below; the reset itself is
                // called on the application.
                IOnlineDevice5 onlineDevice5 = onlineApp.OnlineDevice as IOnlineDevice5;
                if (onlineDevice5 == null)
                    throw new TestFailedException(Strings.Error_OnlineDevice5NeededForThisOperation);

                // Disables, but does not delete, every breakpoint of this application; with no
                // breakpoint manager available this step is skipped and the breakpoints stay as
                // they are.
                IBPManager bpMgr = APEnvironment.BPManagerOrNull;
                if (bpMgr != null)
                {
                    foreach (IBP bp in bpMgr.GetBreakpoints(onlineApp.ApplicationGuid))
                        bpMgr.DisableBreakpoint(bp);
                }

                if (onlineApp.ApplicationState == ApplicationState.HaltOnBreakpoint)
                {
                    // Single-cycles out of the breakpoint halt when no immediate kill is
                    // requested and the device supports single cycles. Otherwise the reset runs
                    // directly from the halted state.
                    if(!forceImmediateKill && onlineDevice5.HasProperty(TargetProperties.CanSingleCycle))
                        onlineApp.SingleCycle();
                }
                // Runs in every state, including a breakpoint halt that was not single-cycled.
                onlineApp.Reset(choice);
            }
            catch(TestFailedException)
            {
                // Lets the failures raised above pass unchanged instead of being wrapped by the
                // general handler.
                throw;
            }
            catch(Exception e)
            {
                // Other exceptions, including those from disabling breakpoints, single-cycling or
                // the reset itself, become a test failure with the fixed prefix plus the original
                // message.
                throw new TestFailedException(Strings.Error_FailedToResetApplication + e.Message, e); 
            }
        }

        /// <summary>
        /// Returns one message per problem found: an invalid application name, a reset mode that
        /// fails validation or does not parse as ResetOption, or an invalid force-kill flag. An
        /// empty list means all three entries passed these checks.
        /// </summary>
        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 tsHelper = APEnvironment.TestConfigurationHelper;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage msg;
            if (!tsHelper.ValidateStringParameterValue(action, CFG_APPLICATION_NAME, true, out msg))
                messages.Add(msg);
            string resetMode;
            if (tsHelper.ValidateStringParameterValue(action, CFG_RESET_MODE, true, out resetMode, out msg))
            {
                ResetOption choice;
                if (!Enum.TryParse(resetMode, out choice))
                    messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_FailedToConvertResetMode, CFG_RESET_MODE, resetMode));
            }
            else
                messages.Add(msg);
            if(!tsHelper.ValidateBoolParameterValue(action, CFG_FORCE_IMMEDIATE_KILL, out msg))
                messages.Add(msg);

            return messages;
        }
    }
}
