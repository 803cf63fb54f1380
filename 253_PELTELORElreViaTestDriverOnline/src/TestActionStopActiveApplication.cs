/*
 * Stops the active application of the primary project. After checking that a primary project
 * exists and the application is logged in, it waits until the reported state can be trusted and
 * refuses to stop from unknown, stop or halt_on_bp. It then sends Stop and waits up to 60 seconds
 * for stop state. Every exception other than TestFailedException is wrapped into one carrying the
 * original message.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    class TestActionStopActiveApplication : TestActionBase
    {
        public TestActionStopActiveApplication()
            : base()
        {
        }

        #region Parameters

        public const string VERB = "StopActiveApplication";

        #region Configuration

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
            // Returns null, meaning this action has no editor page; its description array is empty
            // because it has no settings.
            return null;
        }

        ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[0];

        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

            try
            {
                // The cast throws InvalidCastException if the object lacks IOnlineApplication5;
                // the catch below turns that into a TestFailedException.
                var onlineApp = (IOnlineApplication5)APEnvironment.OnlineMgr.GetApplication(primaryProject.ActiveApplication);
                if (onlineApp == null)
                    throw new TestFailedException(Strings.Error_FailedToGetIOnlineApplication5Instance);
                if (!onlineApp.IsLoggedIn)
                {
                    throw new TestFailedException(Strings.Error_NoLoginToApplication0,
                        APEnvironment.ObjectMgr.GetDottedFullName(primaryProject.Handle, primaryProject.ActiveApplication));
                }

                // A run reading waits for a change or one monitoring cycle; any other reading
                // waits until the state is known.
                if (onlineApp.ApplicationState == ApplicationState.run)
                    TestActionBase.WaitForApplicationStateChanged(onlineApp);
                else
                    // wait until application state is known
                    WaitForCondition(() => onlineApp.ApplicationState != ApplicationState.unknown);

                switch (onlineApp.ApplicationState)
                {
                    case ApplicationState.unknown:
                    case ApplicationState.stop:
                    case ApplicationState.halt_on_bp:
                        // This InvalidOperationException is not passed on as is; the general catch
                        // wraps it with the stop failure text.
                        throw new InvalidOperationException(String.Format(Strings.Error_CannotStopIfApplicationStateIs0, onlineApp.ApplicationState));
                }

                onlineApp.Stop();
                WaitForCondition(
                    () => onlineApp.ApplicationState == ApplicationState.stop);
            }
            catch (TestFailedException)
            {
                // Failures raised above keep their own message instead of being wrapped again.
                throw;
            }
            catch (Exception ex)
            {
                throw new TestFailedException("Failed to stop active application: " + ex.Message, ex);
            }
        }

        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // There are no settings to check, so null is returned instead of a message collection.
            return null;
        }
    }
}
