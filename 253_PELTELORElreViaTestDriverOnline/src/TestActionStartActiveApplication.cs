/*
 * Starts the active application of the primary project through the batch command online
 * startactiveapp. It waits out a run reading for one state change or monitoring cycle, then polls
 * until the command becomes enabled within the configured timeout. It runs the command once and
 * waits up to 60 seconds for run state; if the command never becomes enabled, the action fails.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDriverOnline.ConfigPages;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    class TestActionStartActiveApplication : TestActionBase
    {
        public TestActionStartActiveApplication()
            : base()
        {
        }

        #region Parameters

        public const string VERB = "StartActiveApplication";

        #region Configuration

        public const string CFG_APPSTART_TIMEOUT = "ApplicationStartTimeout";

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
                new StartActiveApplicationPage(action),
            };
        }

        ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[] {
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_APPSTART_TIMEOUT, Strings.Description_CFG_APPSTART_TIMEOUT) };

        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            int iStartTimeout = APEnvironment.TestConfigurationHelper.GetIntParameterValue(action, CFG_APPSTART_TIMEOUT, true, true, inputArgs);
            DateTime start = DateTime.Now;
            // The configured value is read as milliseconds, e.g. 5000 gives five seconds.
            TimeSpan timeout = new TimeSpan(0, 0, 0, 0, iStartTimeout);
            ICommand execution = APEnvironment.Engine.CommandManager.GetBatchCommand(new string[] { "online", "startactiveapp" });
            var onlineApp = APEnvironment.OnlineMgr.GetApplication(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);

            // if running, wait for an actual state change
            if (onlineApp.ApplicationState == ApplicationState.run)
                TestActionBase.WaitForApplicationStateChanged(onlineApp);

            // Elapsed ticks since start are compared with the timeout; with 5000 ms, once about
            // five seconds pass without the command becoming enabled, the loop exits to the
            // TestFailedException.
            while (timeout > new TimeSpan(DateTime.Now.Ticks - start.Ticks))
            {
                if (execution.Enabled)
                {
                    execution.ExecuteBatch(new string[0]);
                    // This wait throws TimeoutException, not TestFailedException, if run is not
                    // reached within 60 seconds.
                    WaitForCondition(
                        () => onlineApp.ApplicationState == ApplicationState.run);
                    return;
                }
                // Pumps pending window messages and sleeps 1 ms between polls so the loop yields
                // instead of spinning.
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(1);
            }
            throw new TestFailedException(Strings.Error_TimeoutForStartTheApplicationOccured);
        }

        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 helper = APEnvironment.TestConfigurationHelper;
            List<IMessage> vMessages = new List<IMessage>();

            IConfigurationMessage msg;
            // The integer timeout is checked with the same two flags that Execute uses when
            // reading it.
            if (!helper.ValidateIntParameterValue(action, CFG_APPSTART_TIMEOUT, true, true, out msg))
                vMessages.Add(msg);

            return vMessages;
        }
    }
}
