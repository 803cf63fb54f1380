/*
 * Implements a test action that checks whether an online application reaches an expected
 * ApplicationState and, for Stopped, whether an exception was flagged. Execute reads the
 * configured application, optional delay, optional timeout and expected state, then resolves the
 * online application. After the optional delay it either waits for the device's status-callback
 * timestamp to advance or, when instrumentation is unavailable, polls the state directly. Engine
 * and online-manager reads go through RunInPrimaryThread, where each lambda writes into a captured
 * local that is read after the call. WaitForChangeOfLastStatusCallback is the shared wait step,
 * and ValidateConfiguration checks the same entries that Execute reads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.TestDriverOnline.ConfigPages;
using System.Threading;

namespace PELTELOR.ElreVia.TestDriverOnline
{
    class TestActionCheckApplicationState : TestActionBase
    {
        #region Constants
        /// <summary>
        /// Descriptions of the five configuration entries Execute reads; the exception entry only
        /// matters when the expected state is Stopped.
        /// </summary>
        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_APPLICATION_NAME, Strings.Description_CFG_APPLICATION),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_APPLICATION_DELAY, Strings.Description_CFG_APPLICATION_DELAY),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_APPLICATION_TIMEOUT, Strings.Description_CFG_APPLICATION_TIMEOUT),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_APPLICATION_STATE, Strings.Description_CFG_APPLICATION_STATE),
            APEnvironment.TestConfigurationFactory.CreateDescription(CFG_EXCEPTION_OCCURED, Strings.Description_CFG_EXCEPTION_OCCURED)
        };

        public const string VERB = "CheckApplicationState";
        public const string CFG_APPLICATION_DELAY = "ApplicationStateDelay";
        public const string CFG_APPLICATION_TIMEOUT = "ApplicationStateTimeout";
        public const string CFG_EXCEPTION_OCCURED = "ExceptionOccured";

        /// <summary>
        /// Placeholder value for the application entry that selects the primary project's active
        /// application instead of looking an application up by name path.
        /// </summary>
        public const string ACTIVE_APPLICATION = "<ActiveApplication>";

        /// <summary>
        /// Timestamp format for the last and current status-callback times written to the report;
        /// fff adds milliseconds so callbacks a fraction of a second apart stay distinguishable.
        /// </summary>
        public const string LASTSTATUSCALLBACK_FORMAT = "yyyy-MM-dd HH:mm:ss:fff";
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
            return new ITestCaseConfiguratorPage[] { new CheckApplicationStatePage(action) };
        }

        /// <summary>
        /// Runs the delegate through the engine's primary-thread invoker; callers read the locals
        /// captured by the delegate right after this returns.
        /// </summary>
        private void RunInPrimaryThread(Delegate d)
        {
            APEnvironment.Engine.InvokeInPrimaryThread(d, null, false);
        }

        /// <summary>
        /// Setup failures before the try block raise TestPreconditionsException. Failures during
        /// the check raise TestFailedException, and any other exception inside the try block is
        /// wrapped into one.
        /// </summary>
        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string stApplication = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_APPLICATION_NAME, true, inputArgs);
            int delayTime = APEnvironment.TestConfigurationHelper.GetOptionalIntParameterValue(action, CFG_APPLICATION_DELAY, true, false, inputArgs);
            int timeOut = APEnvironment.TestConfigurationHelper.GetOptionalIntParameterValue(action, CFG_APPLICATION_TIMEOUT, true, false, inputArgs);
            ApplicationState asExpectedState;
            // This Enum.TryParse overload is case-sensitive; an unparsable state aborts as a
            // precondition failure before any online access.
            if (!Enum.TryParse(APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, CFG_APPLICATION_STATE, true, inputArgs), out asExpectedState))
                throw new TestPreconditionsException(Strings.Error_FailedToConvertAppState);
            bool bExceptionOccurredExpected = false;
            // The exception flag is read only for Stopped, so its configuration value is not
            // needed for other expected states.
            if (asExpectedState == ApplicationState.Stopped)
                bExceptionOccurredExpected = APEnvironment.TestConfigurationHelper.GetBoolParameterValue(action, CFG_EXCEPTION_OCCURED, inputArgs);

            IProject primaryProject = null;
            RunInPrimaryThread(new Del(() => { primaryProject = APEnvironment.Engine.Projects.PrimaryProject; } ));
            if (primaryProject == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

            Guid appGuid = Guid.Empty;
            // Exact, case-sensitive match against the placeholder; any other value is treated as a
            // name path.
            if (stApplication.Equals(ACTIVE_APPLICATION))
                RunInPrimaryThread(new Del(() => { appGuid = primaryProject.ActiveApplication; }));
            else
            {
                Guid[] guids = null;
                RunInPrimaryThread(new Del(() => { guids = APEnvironment.TestExecutionHelper.GetObjectsByNamePath(primaryProject.Handle, stApplication, typeof(IApplicationObject)); }));
                if (guids == null || guids.Length == 0)
                    throw new TestPreconditionsException(String.Format(Strings.Error_Application0NotFound, stApplication));

                // When the name path matches several applications, the first one returned is used.
                appGuid = guids[0];
            }

            try
            {
                IOnlineApplication5 onlineApp = null;
                RunInPrimaryThread(new Del(() =>
                    { onlineApp = APEnvironment.OnlineMgr.GetApplication(appGuid) as IOnlineApplication5;}));

                if (onlineApp == null)
                    throw new TestFailedException(Strings.Error_FailedToGetIOnlineApplication5Instance);
                // Checked once up front, so a logged-out application fails the test without
                // waiting out any delay or timeout.
                if (!onlineApp.IsLoggedIn)
                    throw new TestFailedException(Strings.Error_NoLoginToApplication0, stApplication);

                // Monitoring interval in ticks, taken from the device when it implements
                // IOnlineDevice15, otherwise TicksPerSecond / 5 = 2,000,000 ticks, i.e. 200 ms.
                // WaitForChangeOfLastStatusCallback sleeps half of it between reads, 100 ms in the
                // default case.
                long monIntervalTicks = 0;
                RunInPrimaryThread(new Del(() => { 
                    monIntervalTicks = (onlineApp.OnlineDevice as IOnlineDevice15)?.MonitoringIntervalTicks ?? TimeSpan.TicksPerSecond / 5; }));
                // The delay is waited out with DoEvents and 1 ms sleeps, so queued Windows
                // messages keep being processed during the wait; a delay of 0 or less skips it.
                if (delayTime > 0)
                {
                    var maxTime = DateTime.UtcNow + TimeSpan.FromMilliseconds(delayTime);
                    while(DateTime.UtcNow <= maxTime)
                    {
                        Application.DoEvents();
                        Thread.Sleep(1);
                    }
                }

                // With instrumentation, the state is checked only after the device's
                // last-status-callback timestamp has moved past the baseline, so each check
                // follows at least one fresh status update.
                IOnlineInstrumentationProvider instrProvider = onlineApp as IOnlineInstrumentationProvider;
                if (instrProvider != null)
                {
                    // Baseline timestamp. dtCurrentChange starts equal to it and advances with
                    // each detected callback, while dtLastChange stays fixed for the report and
                    // for choosing the failure message.
                    DateTime dtLastChange = DateTime.MinValue;
                    RunInPrimaryThread(new Del(() => { dtLastChange = (DateTime)instrProvider.GetInstrumentedValue((OnlineInstrumentationType)InstrumentationExtension.LastStatusCalled, null); }));

                    DateTime dtCurrentChange = dtLastChange;
                    // With a positive timeout, every new callback up to the deadline gets a state
                    // check, and the first match ends the test successfully; a mismatch just waits
                    // for the next callback.
                    if (timeOut > 0)
                    {
                        var maxTime = DateTime.UtcNow + TimeSpan.FromMilliseconds(timeOut);
                        do
                        {
                            // Passes dtCurrentChange by ref, so each call waits for a callback
                            // newer than the one already seen; it returns false once the deadline
                            // passes without a change.
                            if (WaitForChangeOfLastStatusCallback(instrProvider, maxTime, ref dtCurrentChange, monIntervalTicks))
                            {
                                if (onlineApp.ApplicationState == asExpectedState)
                                {
                                    context.ReportHelper.AddResultInformation(String.Format(Strings.ValuesOfLastStatusCallbackLast0Current1, dtLastChange.ToString(LASTSTATUSCALLBACK_FORMAT), dtCurrentChange.ToString(LASTSTATUSCALLBACK_FORMAT)));
                                    if (asExpectedState == ApplicationState.Stopped)
                                    {
                                        // Tests the ExceptionOccurred bit of the OperatingState
                                        // flags, which must equal the configured expectation in
                                        // both directions; for example, expected true with the bit
                                        // clear fails with Error_AppStoppedWithoutException.
                                        bool bExceptionOccurred = (onlineApp.OperatingState & OperatingState.ExceptionOccurred) == OperatingState.ExceptionOccurred;
                                        if (bExceptionOccurred != bExceptionOccurredExpected)
                                            throw new TestFailedException((bExceptionOccurredExpected ? Strings.Error_AppStoppedWithoutException : Strings.Error_AppStoppedWithException));
                                    }
                                    return;
                                }
                            }
                        } while (DateTime.UtcNow <= maxTime);

                        // At the deadline, if at least one callback arrived, the device did report
                        // but never the expected state. If none arrived, the failure says the
                        // state was not updated and gives the time elapsed since the baseline
                        // timestamp.
                        if (dtLastChange != dtCurrentChange)
                        {
                            context.ReportHelper.AddResultInformation(String.Format(Strings.ValuesOfLastStatusCallbackLast0Current1, dtLastChange.ToString(LASTSTATUSCALLBACK_FORMAT), dtCurrentChange.ToString(LASTSTATUSCALLBACK_FORMAT)));
                            throw new TestFailedException(Strings.Error_ApplicationIsInState0InsteadOfState1, onlineApp.ApplicationState.ToString(), asExpectedState.ToString());
                        }
                        else
                            throw new TestFailedException(Strings.Error_TheApplicationStateWasNotUpdatedInTheLast0MillisecondsTheLastUpdateWasAt1TheOldApplicationStateIs2InsteadOf3,
                                timeOut, (DateTime.Now - dtLastChange).TotalMilliseconds, onlineApp.ApplicationState.ToString().ToUpperInvariant(), asExpectedState.ToString().ToUpperInvariant());

                    }
                    else
                    {
                        // Without a timeout, one fresh callback is awaited for at most 5000 ms,
                        // and the state is checked just once against it with no retry on mismatch.
                        int defaultTimeOut = 5000;
                        var maxTime = DateTime.UtcNow + TimeSpan.FromMilliseconds(defaultTimeOut);
                        bool hasTimeout = !WaitForChangeOfLastStatusCallback(instrProvider, maxTime, ref dtCurrentChange, monIntervalTicks);
                        if (hasTimeout)
                        {
                            throw new TestFailedException(Strings.Error_TheApplicationStateWasNotUpdatedInTheLast0MillisecondsTheLastUpdateWasAt1TheOldApplicationStateIs2InsteadOf3,
                                defaultTimeOut, (DateTime.Now - dtLastChange).TotalMilliseconds, onlineApp.ApplicationState.ToString().ToUpperInvariant(), asExpectedState.ToString().ToUpperInvariant());
                        }

                        context.ReportHelper.AddResultInformation(String.Format(Strings.ValuesOfLastStatusCallbackLast0Current1, dtLastChange.ToString(LASTSTATUSCALLBACK_FORMAT), dtCurrentChange.ToString(LASTSTATUSCALLBACK_FORMAT)));

                        if (onlineApp.ApplicationState != asExpectedState)
                            throw new TestFailedException(Strings.Error_ApplicationIsInState0InsteadOfState1, onlineApp.ApplicationState.ToString(), asExpectedState.ToString());

                        if (asExpectedState == ApplicationState.Stopped)
                        {
                            bool bExceptionOccurred = (onlineApp.OperatingState & OperatingState.ExceptionOccurred) == OperatingState.ExceptionOccurred;
                            if (bExceptionOccurred != bExceptionOccurredExpected)
                                throw new TestFailedException((bExceptionOccurredExpected ? Strings.Error_AppStoppedWithoutException : Strings.Error_AppStoppedWithException));
                        }
                    }


                }
                else
                {   //OnlineApp does not support instrumentation, so there is no time check

                    // Without instrumentation, a positive timeout makes the loop poll the state
                    // with message pumping and 1 ms sleeps until it matches or the deadline
                    // passes; otherwise the state is checked once.
                    if (timeOut > 0)
                    {
                        var maxTime = DateTime.UtcNow + TimeSpan.FromMilliseconds(timeOut);
                        while (DateTime.UtcNow <= maxTime)
                        {
                            if (onlineApp.ApplicationState == asExpectedState)
                            {
                                if (asExpectedState == ApplicationState.Stopped)
                                {
                                    bool bExceptionOccurred = (onlineApp.OperatingState & OperatingState.ExceptionOccurred) == OperatingState.ExceptionOccurred;
                                    if (bExceptionOccurred != bExceptionOccurredExpected)
                                        throw new TestFailedException((bExceptionOccurredExpected ? Strings.Error_AppStoppedWithoutException : Strings.Error_AppStoppedWithException));
                                }
                                return;
                            }
                            Application.DoEvents();
                            Thread.Sleep(1);
                        }

                        // Reports the state as read after the deadline, which can differ from the
                        // last value seen inside the loop.
                        throw new TestFailedException(Strings.Error_ApplicationIsInState0InsteadOfState1, onlineApp.ApplicationState.ToString(), asExpectedState.ToString());
                    }
                    else
                    {
                        if (onlineApp.ApplicationState != asExpectedState)
                            throw new TestFailedException(Strings.Error_ApplicationIsInState0InsteadOfState1, onlineApp.ApplicationState.ToString(), asExpectedState.ToString());

                        if (asExpectedState == ApplicationState.Stopped)
                        {
                            bool bExceptionOccurred = (onlineApp.OperatingState & OperatingState.ExceptionOccurred) == OperatingState.ExceptionOccurred;
                            if (bExceptionOccurred != bExceptionOccurredExpected)
                                throw new TestFailedException((bExceptionOccurredExpected ? Strings.Error_AppStoppedWithoutException : Strings.Error_AppStoppedWithException));
                        }
                    }

                }
            }
            catch (TestFailedException)
            {
                // Test failures raised by the checks above pass through unchanged, so the general
                // handler below does not wrap them a second time.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, such as a failed cast of the instrumented value, becomes a
                // test failure whose message is the fixed prefix plus the original message, with
                // the original kept as inner exception.
                throw new TestFailedException(Strings.Error_FailedToCheckApplicationState + e.Message, e);
            }
        }


        /// <summary>
        /// Returns true and advances dtCurrentChange when the LastStatusCalled value read on the
        /// primary thread differs from the value passed in; otherwise it returns false and leaves
        /// it untouched. The value is read at least once even when endTime has already passed, so a
        /// change that arrived during the caller's last pass is still detected. Between reads it
        /// sleeps half the monitoring interval, e.g. 100 ms for 2,000,000 ticks; an interval below
        /// 2 ms gives a sleep of 0.
        /// </summary>
        private bool WaitForChangeOfLastStatusCallback(IOnlineInstrumentationProvider instrProvider, DateTime endTime, ref DateTime dtCurrentChange, long monIntervalTicks)
        {
            var dtLastChange = dtCurrentChange;
            // Processes pending Windows messages once before polling; inside the loop only
            // Thread.Sleep runs, so no further messages are pumped while waiting.
            Application.DoEvents();
            DateTime dtCurrentValue = DateTime.MinValue;
            RunInPrimaryThread(new Del(() => { dtCurrentValue = (DateTime)instrProvider.GetInstrumentedValue((OnlineInstrumentationType)InstrumentationExtension.LastStatusCalled, null); }));
            if (DateTime.UtcNow <= endTime && dtLastChange == dtCurrentValue)
            {
                while (DateTime.UtcNow <= endTime && dtLastChange == dtCurrentValue)
                {
                    Thread.Sleep((int)(monIntervalTicks / TimeSpan.TicksPerMillisecond / 2L));
                    RunInPrimaryThread(new Del(() => { dtCurrentValue = (DateTime)instrProvider.GetInstrumentedValue((OnlineInstrumentationType)InstrumentationExtension.LastStatusCalled, null); }));
                }
            }
            
            if (dtLastChange != dtCurrentValue)
            {
                dtCurrentChange = dtCurrentValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parameterless delegate used to wrap the lambdas passed to RunInPrimaryThread.
        /// </summary>
        private delegate void Del();

        /// <summary>
        /// Collects one message per invalid entry and returns an empty list when all entries are
        /// valid. The expected state must both validate as a string and parse as ApplicationState.
        /// The exception entry is validated only when the state parses to Stopped, matching
        /// Execute, which reads it only in that case.
        /// </summary>
        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 tsHelper = APEnvironment.TestConfigurationHelper;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage msg;
            if (!tsHelper.ValidateStringParameterValue(action, CFG_APPLICATION_NAME, true, out msg))
                messages.Add(msg);
            if (!tsHelper.ValidateOptionalIntParameterValue(action, CFG_APPLICATION_DELAY, true, false, out msg))
                messages.Add(msg);
            if (!tsHelper.ValidateOptionalIntParameterValue(action, CFG_APPLICATION_TIMEOUT, true, false, out msg))
                messages.Add(msg);
            ApplicationState? expectedAppState = null;
            string stState;
            if (tsHelper.ValidateStringParameterValue(action, 
                    CFG_APPLICATION_STATE, true, out stState, out msg))
            {
                ApplicationState as2Value;
                if (Enum.TryParse(stState, out as2Value))
                    expectedAppState = as2Value;
                else
                    messages.Add(APEnvironment.TestManagerMessageFactory.CreateConfigurationMessage(Severity.Error,
                        Strings.Error_FailedToConvertAppState, CFG_APPLICATION_STATE, stState));
            }
            else
                messages.Add(msg);
            if(expectedAppState.HasValue && expectedAppState.Value == ApplicationState.Stopped)
                if (!tsHelper.ValidateBoolParameterValue(action, CFG_EXCEPTION_OCCURED, out msg))
                    messages.Add(msg);

            return messages;
        }
    }
}
