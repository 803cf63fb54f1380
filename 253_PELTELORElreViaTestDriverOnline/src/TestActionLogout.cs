using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDriverOnline.ConfigPages;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    class TestActionLogout : TestActionBase
    {
        public TestActionLogout()
            : base()
        {
        }

        #region Parameters

        public const string VERB = "Logout";

        #region Configuration

        public const string CFG_FAIL_IF_NOT_LOGGED_IN = "FailIfNotLoggedIn";

        public const string CFG_LOGOUT_DEVICE_APP = "LogoutDeviceApp";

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
                new LogoutPage(action),
            };
        }

        /// <summary>
        /// Executes the specified action.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="inputArgs">Runtime values for the inputs of the action.</param>
        /// <param name="outputArgs">Runtime values for the outputs of the action. Insert values here, if you want to pass them
        /// to subsequent actions.</param>
        /// <param name="context">The context of the test execution. Can be used to store/retrieve data from/to the
        /// context of the currently executing test case.</param>
        /// <exception cref="PELTELOR.ElreVia.TestManager.Execution.TestFailedException">An action specific exception, indicating a problem
        /// during the execution (e.g. compilation error, resource addressing problem, ...) occured. It is not used if an assertion
        /// gives negative results, this is communicated via the return value.</exception>
        /// <exception cref="PELTELOR.ElreVia.TestManager.Execution.TestPreconditionsException">An action specific exception indicating that
        /// the preconditions of the test have not been fullfilled.</exception>
        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // Both options are optional booleans. Their value when unset is decided by the
            // configuration helper.
            bool failIfNotLoggedIn = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, CFG_FAIL_IF_NOT_LOGGED_IN, inputArgs);
            bool logoutDeviceApp = APEnvironment.TestConfigurationHelper.GetOptionalBoolParameterValue(action, CFG_LOGOUT_DEVICE_APP, inputArgs);

            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

            // Both preconditions throw TestPreconditionsException, outside the try block, so they
            // are not rewrapped as test failures.
            IMetaObjectStub activeApp = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, primaryProject.ActiveApplication);
            if (activeApp == null)
                throw new TestPreconditionsException(Strings.Error_NoActiveApplication);
            try
            {
                IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(primaryProject.ActiveApplication);
                if (onlineApp == null)
                    throw new TestFailedException(Strings.Error_FailedToGetIOnlineApplication5Instance);
                // Logging out when not logged in is a success unless FailIfNotLoggedIn is set.
                if (onlineApp.IsLoggedIn)
                    onlineApp.Logout();
                else if (failIfNotLoggedIn)
                    throw new TestFailedException(Strings.Error_TheActiveApplicationIsNotLoggedIn);

                // #31407: if there will be no user application with a parent device application that is logged in 
                // the parent device application will be logged out
                if (logoutDeviceApp)
                {
                    Guid parent = activeApp.ParentObjectGuid;
                    if (parent != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(primaryProject.Handle, parent))
                    {
                        var parentObj = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, parent);
                        // Only a parent that is a device application is considered for logout.
                        if (typeof(IDeviceApplication).IsAssignableFrom(parentObj.ObjectType))
                        {
                            var parentApp = APEnvironment.OnlineMgr.GetApplication(parent);
                            if (parentApp.IsLoggedIn)
                            {
                                bool loggedInChildFound = false;
                                // Skips the application just logged out, so its own login state is
                                // not counted. Any other logged-in child application keeps the
                                // parent logged in.
                                foreach (var childGuid in parentObj.SubObjectGuids)
                                {
                                    if (childGuid == activeApp.ObjectGuid)
                                        continue;
                                    var childObj = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, childGuid);
                                    if (typeof(IApplicationObject).IsAssignableFrom(childObj.ObjectType))
                                    {
                                        var childApp = APEnvironment.OnlineMgr.GetApplication(childGuid);
                                        if (childApp != null && childApp.IsLoggedIn)
                                        {
                                            loggedInChildFound = true;
                                            break;
                                        }
                                    }
                                }
                                if (!loggedInChildFound)
                                    try
                                    {
                                        parentApp.Logout();
                                    }
                                    // ignore errors, logout of parent (device) could be refused, not our concern
                                    catch { }
                            }
                        }
                    }
                }
            }
            catch (TestFailedException)
            {
                // Rethrown unchanged, so the step's own failure messages are not wrapped a second
                // time.
                throw;
            }
            catch (Exception ex)
            {
                // Any other error becomes a test failure, with its message appended and the
                // original kept as the inner exception.
                throw new TestFailedException(Strings.Error_FailedToLogOut + ex.Message, ex);
            }
        }

        ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[] {
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_FAIL_IF_NOT_LOGGED_IN, Strings.Description_CFG_FAIL_IF_NOT_LOGGED_IN),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_LOGOUT_DEVICE_APP, Strings.Description_CFG_LOGOUT_DEVICE_APP) };

        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
            List<IMessage> vMessages = new List<IMessage>();

            IConfigurationMessage msg;
            if (!helper.ValidateOptionalBoolParameterValue(action, CFG_FAIL_IF_NOT_LOGGED_IN, out msg))
                vMessages.Add(msg);

            if (!helper.ValidateOptionalBoolParameterValue(action, CFG_LOGOUT_DEVICE_APP, out msg))
                vMessages.Add(msg);

            return vMessages;
        }
    }
}
