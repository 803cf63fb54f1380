using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.Core.Messages;
using System.Windows.Forms;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    abstract class TestActionBase
    {
        #region Configuration parameters

        public const string CFG_APPLICATION_NAME = "ApplicationName";
        public const string CFG_APPLICATION_STATE = "ApplicationState";

        #endregion

        /// <summary>
        /// Gets the description of all configuration parameters of the verb.
        /// </summary>
        /// <value>The configuration entry descriptions.</value>
        public abstract ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get;
        }

        /// <summary>
        /// Validates the configuration.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        public abstract ICollection<IMessage> ValidateConfiguration(ITestAction action);

        /// <summary>
        /// Creates the configuration pages.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>null, if there's no user interface for the action</returns>
        public abstract TestManager.Editor.ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action);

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
        public abstract void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context);

        #region Helper methods

        #region Waiting

        /// <summary>
        /// Polls the condition while pumping Windows messages so the UI and online callbacks keep
        /// running. Throws TimeoutException if the condition still fails after _iTimeout seconds
        /// (60 by default).
        /// </summary>
        protected void WaitForCondition(BoolFunc condition)
        {
            // Process pending messages first, so a state that changed through queued events is
            // seen before any waiting starts.
            Application.DoEvents();
            if (condition())
                return;
            // Cleared only by the timer tick. WaitMessage blocks until a message arrives, and the
            // tick supplies one, so the loop cannot block past the timeout.
            bool bHaveToWait = true;
            using (Timer timer = new Timer())
            {
                // Timer.Interval is in milliseconds while _iTimeout is in seconds: 60 gives 60000.
                timer.Interval = _iTimeout * 1000;
                timer.Tick += (sender, e) =>
                    {
                        ((Timer)sender).Stop();
                        bHaveToWait = false;
                    };
                timer.Start();
                while (bHaveToWait && !condition())
                {
                    // wait for a windows message for up to _iTimeout seconds
                    User32.WaitMessage();
                    Application.DoEvents();
                }
            }
            // Checked one last time, so a condition that became true on the final tick still
            // counts as success.
            if (!condition())
                throw new TimeoutException();
        }

        protected delegate bool BoolFunc();

        /// <summary>
        /// Waits until <see cref="PELTELOR.ElreVia.Core.Online.IOnlineApplication.ApplicationState"/> changes
        /// or timeout elapses.
        /// The timeout is the monitoring interval of the device + 0.1s, or 1.1s if it cannot be determined.
        /// This should ensure that at least one monitoring cycle was executed.
        /// </summary>
        /// <param name="onlineApp">The application to wait for</param>
        public static void WaitForApplicationStateChanged(PELTELOR.ElreVia.Core.Online.IOnlineApplication onlineApp)
        {
            // The fallback is 1.1 s, used when the device or its communication settings lack the
            // newer interfaces.
            int timeoutMillis = 1100;
            var onlineDevice = onlineApp.OnlineDevice as PELTELOR.ElreVia.Core.Online.IOnlineDevice10;
            if(onlineDevice != null)
            {
                // Reads the device object from the primary project to get its monitoring interval.
                var settings = ((PELTELOR.ElreVia.DeviceObject.IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, 
                    onlineDevice.DeviceObjectGuid).Object).CommunicationSettings as PELTELOR.ElreVia.DeviceObject.ICommunicationSettings4;
                // For example, a 500 ms monitoring interval gives a 600 ms wait. That covers at
                // least one monitoring cycle.
                if(settings != null)
                    timeoutMillis = settings.MonitoringIntervalMsec + 100;
            }
            // The loop stops on this deadline. The timer's only job is to post a message so
            // WaitMessage wakes up once the time is up.
            DateTime timeout = DateTime.Now + TimeSpan.FromMilliseconds(timeoutMillis);
            Application.DoEvents();
            using (Timer timer = new Timer())
            {
                timer.Interval = timeoutMillis;
                // The empty handler is enough: the tick message by itself wakes WaitMessage.
                timer.Tick +=
                    (s, e) => { };
                bool noChange = true;
                PELTELOR.ElreVia.Core.Online.ApplicationStateChangedEventHandler appStateChanged =
                    (s, e) => { noChange = false; };
                // Subscribe before waiting so no change is missed. The finally block always
                // unsubscribes, so the captured flag does not outlive this call.
                onlineApp.ApplicationStateChanged += appStateChanged;
                try
                {
                    timer.Start();
                    // wait for a windows message or timeout
                    while (noChange && DateTime.Now <= timeout)
                    {
                        User32.WaitMessage();
                        Application.DoEvents();
                    }
                }
                finally
                {
                    onlineApp.ApplicationStateChanged -= appStateChanged;
                }
            }
        }

        private int _iTimeout = 60;

        #endregion

        #endregion

    }
}
