/*
 * Stops a named timer through TimerHelper and reports the result in up to four ways: a line
 * appended to a log file, the stop time in an output variable, the duration in a second variable,
 * and a test failure when the duration exceeds a maximum given in milliseconds. Execute reads and
 * checks all settings and fetches the IEC converter before stopping the timer, so configuration
 * errors leave the timer running. ValidateConfiguration mirrors those dependencies: formats are
 * required only for variables that are set, and own formats only for OwnFormat.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.IO;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    /// <summary>
    /// Stops a named timer and reports the measured duration.
    /// </summary>
    class TestActionStopTimer : TestActionBase
    {
        /// <summary>
        /// Verb of this action's description.
        /// </summary>
        public const string VERB = "StopTimer";

        /// <summary>
        /// Configuration key for maximum duration.
        /// </summary>
        public const string CFG_FAIL_IF_GREATER_THAN = "MaxExpectedDuration";

        /// <summary>
        /// Configuration key for path to log file.
        /// </summary>
        public const string CFG_LOG_FILE_PATH = "LogFile";

        /// <summary>
        /// Configuration key for duration output variable.
        /// </summary>
        public const string CFG_DURATION_VARIABLE = "DurationVariable";

        /// <summary>
        /// Configuration key for duration time span format.
        /// </summary>
        public const string CFG_DURATION_TIME_SPAN = "DurationTimeSpan";

        /// <summary>
        /// Configuration key for own duration time span format.
        /// </summary>
        public const string CFG_DURATION_OWN_TIME_SPAN = "DurationOwnTimeSpan";

        /// <summary>
        /// Only the timer name is mandatory; each other key is optional and either enables one kind
        /// of output or the duration limit.
        /// </summary>
        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[] 
        {
            Factories.ConfigEntry.CreateDescription(CFG_TIMER_NAME, Strings.Description_CFG_TIMER_NAME),
            Factories.ConfigEntry.CreateDescription(CFG_FAIL_IF_GREATER_THAN, Strings.Description_CFG_FAIL_IF_GREATER_THAN), 
            Factories.ConfigEntry.CreateDescription(CFG_LOG_FILE_PATH, Strings.Description_CFG_LOG_FILE_PATH),
            Factories.ConfigEntry.CreateDescription(CFG_OUTPUT_VARIABLE, Strings.Description_CFG_OUTPUT_VARIABLE), 
            Factories.ConfigEntry.CreateDescription(CFG_TIME_FORMAT, Strings.Description_CFG_TIME_FORMAT),
            Factories.ConfigEntry.CreateDescription(CFG_OWN_TIME_FORMAT, Strings.Description_CFG_OWN_TIME_FORMAT),
            Factories.ConfigEntry.CreateDescription(CFG_DURATION_VARIABLE, Strings.Description_CFG_DURATION_VARIABLE),
            Factories.ConfigEntry.CreateDescription(CFG_DURATION_TIME_SPAN, Strings.Description_CFG_DURATION_TIME_SPAN),
            Factories.ConfigEntry.CreateDescription(CFG_DURATION_OWN_TIME_SPAN, Strings.Description_CFG_DURATION_OWN_TIME_SPAN),
        };

        /// <summary>
        /// Gets configuration entries.
        /// </summary>
        public override ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions
        {
            get { return _configDescriptions; }
        }

        /// <summary>
        /// Returns the configuration page(s).
        /// </summary>
        /// <param name="action">Action to configure.</param>
        /// <returns>configuration page(s)</returns>
        public override ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            return new ITestCaseConfiguratorPage[] { new ConfigPages.StopTimerPage(action) };
        }

        /// <summary>
        /// Executes the test action.
        /// </summary>
        /// <param name="action">The test action to execute.</param>
        /// <param name="inputArgs">Input arguments.</param>
        /// <param name="outputArgs">Output arguments.</param>
        /// <param name="context">Current execution context of running test case.</param>
        public override void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string timerName = Helpers.Configuration.GetStringParameterValue(action, CFG_TIMER_NAME, true, inputArgs);
            // The limit is in milliseconds; for example 500 fails the test for a measured duration
            // of 0.7 s, since 700 ms > 500, but only after all outputs are written.
            int maxExpectedDuration = Helpers.Configuration.GetOptionalIntParameterValue(action, CFG_FAIL_IF_GREATER_THAN, true, true, inputArgs);
            string logFilePath = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_LOG_FILE_PATH, inputArgs);
            string outputVar = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_OUTPUT_VARIABLE, inputArgs);

            // Same handling as in the start action: the default is unused unless outputVar is set,
            // and the format is parsed before the timer is touched so a bad value aborts early.
            DateTimeFormat timeFormat = DateTimeFormat.OwnFormat;
            string ownTimeFormat = null;
            if (!string.IsNullOrEmpty(outputVar))
            {
                string str = Helpers.Configuration.GetStringParameterValue(action, CFG_TIME_FORMAT, true, inputArgs);
                if (!Enum.TryParse<DateTimeFormat>(str, out timeFormat))
                    throw new TestPreconditionsException(Strings.Error_InvalidModeForTimeFormat);

                if (timeFormat == DateTimeFormat.OwnFormat)
                    ownTimeFormat = Helpers.Configuration.GetStringParameterValue(action, CFG_OWN_TIME_FORMAT, true, inputArgs);
            }
            // The duration variable has its own format pair, independent of the stop-time format.
            string durationVar = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_DURATION_VARIABLE, inputArgs);

            TimeSpanFormat durationTimeFormat = TimeSpanFormat.OwnFormat;
            string durationOwnTimeFormat = null;
            if (!string.IsNullOrEmpty(durationVar))
            {
                string str = Helpers.Configuration.GetStringParameterValue(action, CFG_DURATION_TIME_SPAN, true, inputArgs);
                // An invalid duration mode raises a precondition error, like an invalid time
                // format, before anything is stopped.
                if (!Enum.TryParse<TimeSpanFormat>(str, out durationTimeFormat))
                    throw new TestPreconditionsException(Strings.Error_InvalidModeForTimeSpan);

                if (durationTimeFormat == TimeSpanFormat.OwnFormat)
                    durationOwnTimeFormat = Helpers.Configuration.GetStringParameterValue(action, CFG_DURATION_OWN_TIME_SPAN, true, inputArgs);
            }

            // One converter serves both outputs; it is fetched only if at least one variable is
            // configured, and a missing converter raises a precondition error before the timer is
            // stopped, unlike the start action where the same case fails inside the try block.
            IConverterToIEC2 provider = null;
            if (!string.IsNullOrEmpty(outputVar) || !string.IsNullOrEmpty(durationVar))
            {
                provider = SystemInstances.LanguageModelMgr.GetConverterToIEC(/* initialized = */ true, /* ascii = */ true, DisplayMode.Declaration) as IConverterToIEC2;
                if (provider == null)
                    throw new TestPreconditionsException(Strings.Error_NoInstanceOfIConverterToIEC2);
            }
            try
            {
                DateTime startTime;
                DateTime stopTime;
                TimeSpan duration;
                // TimerHelper returns start, stop and duration in one call; every report below
                // derives from these three values.
                TimerHelper.StopTimer(timerName, out startTime, out stopTime, out duration);
                if (!string.IsNullOrEmpty(logFilePath))
                {
                    // Start and stop are logged as long time strings without the date, and the
                    // duration in TimeSpan's default text form, e.g. 00:00:01.2500000.
                    string msg = string.Format(Strings.TimerResult, timerName, startTime.ToLongTimeString(), stopTime.ToLongTimeString(), duration.ToString());
                    // The newline is written before the message so successive runs each add one
                    // line; AppendAllText creates the file if it does not exist, in which case the
                    // file begins with an empty line.
                    File.AppendAllText(logFilePath, Environment.NewLine + msg);
                }
                if (!string.IsNullOrEmpty(outputVar))
                {
                    // The output variable receives the stop time, not the start time.
                    outputArgs[outputVar].Value = ConvertDateTime(provider, stopTime, timeFormat, ownTimeFormat);
                }
                if (!string.IsNullOrEmpty(durationVar))
                {
                    outputArgs[durationVar].Value = ConvertTimeSpan(provider, duration, durationTimeFormat, durationOwnTimeFormat);
                }
                // The limit check runs last, so the log line and both variables are already
                // written when the test fails for exceeding it; a limit of 0 or less disables the
                // check.
                if (maxExpectedDuration > 0 && duration.TotalMilliseconds > maxExpectedDuration)
                    throw new TestFailedException(Strings.Error_ExpectedDurationExceeded, new object[] { timerName, duration.ToString(), TimeSpan.FromMilliseconds(maxExpectedDuration).ToString() });
            }
            catch (TestFailedException) { throw; }
            catch (Exception ex)
            {
                // Errors from TimerHelper, the file write or the conversions are wrapped with a
                // prefix, while the TestFailedException from the limit check passes through
                // unchanged.
                throw new TestFailedException(Strings.Error_FailedToStopTimer + ex.Message, ex);
            }
        }

        /// <summary>
        /// Validates the action.
        /// </summary>
        /// <returns>List of occurred messages (never null).</returns>
        public override ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 helper = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> result = new List<IMessage>();

            IConfigurationMessage message;
            if (!helper.ValidateStringParameterValue(action, CFG_TIMER_NAME, true, out message))
                result.Add(message);

            // The limit is validated only if the key exists, since it is optional; a present but
            // invalid value is reported.
            if (action.Configuration.Contains(CFG_FAIL_IF_GREATER_THAN) && !helper.ValidateIntParameterValue(action, CFG_FAIL_IF_GREATER_THAN, true, true, out message))
                result.Add(message);

            // Log path and output variable may be absent, but if given they must not be empty.
            if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_LOG_FILE_PATH, out message))
                result.Add(message);

            bool isSet;
            // isSet from this call decides whether the time format keys are checked, matching the
            // non-empty test on outputVar in Execute.
            if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_OUTPUT_VARIABLE, out isSet, out message))
                result.Add(message);

            string sValue;
            if (isSet)
            {
                if (helper.ValidateStringParameterValue(action, CFG_TIME_FORMAT, true, out sValue, out message))
                {
                    DateTimeFormat enumValue;
                    if (Enum.TryParse<DateTimeFormat>(sValue, out enumValue))
                    {
                        if (enumValue == DateTimeFormat.OwnFormat && !helper.ValidateStringParameterValue(action, CFG_OWN_TIME_FORMAT, true, out message))
                            result.Add(message);
                    }
                    else
                    {
                        result.Add(Factories.MessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_InvalidModeForTimeFormat, CFG_TIME_FORMAT, sValue));
                    }
                }
                else result.Add(message);
            }

            // isSet and message are reused here; isSet now reflects the duration variable and
            // gates the duration format checks below.
            if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_DURATION_VARIABLE, out isSet, out message))
                result.Add(message);

            // The duration format is parsed as TimeSpanFormat here, as in Execute.
            if (isSet)
            {
                if (helper.ValidateStringParameterValue(action, CFG_DURATION_TIME_SPAN, true, out sValue, out message))
                {
                    TimeSpanFormat enumValue;
                    if (Enum.TryParse<TimeSpanFormat>(sValue, out enumValue))
                    {
                        if (enumValue == TimeSpanFormat.OwnFormat && !helper.ValidateStringParameterValue(action, CFG_DURATION_OWN_TIME_SPAN, true, out message))
                            result.Add(message);
                    }
                    else
                    {
                        // The error names the duration format key and the value that could not be
                        // parsed.
                        result.Add(Factories.MessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_InvalidModeForTimeSpan, CFG_DURATION_TIME_SPAN, sValue));
                    }
                }
                else result.Add(message);
            }
            // Messages are collected rather than thrown, so one validation reports every faulty
            // key at once.
            return result;
        }
    }
}
