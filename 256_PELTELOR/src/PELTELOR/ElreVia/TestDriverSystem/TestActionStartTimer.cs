/*
 * Starts a named timer through TimerHelper within the running test's execution context and can
 * write the start time into an output variable. Execute reads and checks every setting first, then
 * starts the timer, converts the returned time with an IEC converter and stores it.
 * ValidateConfiguration applies the same dependency between settings when the action is edited:
 * the time format is required only when an output variable is set, and the own format only when
 * that format is OwnFormat.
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

namespace PELTELOR.ElreVia.TestDriverSystem
{
    /// <summary>
    /// Starts a named timer.
    /// </summary>
    class TestActionStartTimer : TestActionBase
    {
        /// <summary>
        /// Verb of this action's description.
        /// </summary>
        public const string VERB = "StartTimer";

        /// <summary>
        /// Lists the four keys this action reads; the timer name is always required, while the time
        /// format and own format only matter when an output variable is configured.
        /// </summary>
        private ITestConfigurationEntryDescription[] _configDescriptions = new ITestConfigurationEntryDescription[] 
        {
            Factories.ConfigEntry.CreateDescription(CFG_TIMER_NAME, Strings.Description_CFG_TIMER_NAME), 
            Factories.ConfigEntry.CreateDescription(CFG_OUTPUT_VARIABLE, Strings.Description_CFG_OUTPUT_VARIABLE),
            Factories.ConfigEntry.CreateDescription(CFG_TIME_FORMAT, Strings.Description_CFG_TIME_FORMAT),
            Factories.ConfigEntry.CreateDescription(CFG_OWN_TIME_FORMAT, Strings.Description_CFG_OWN_TIME_FORMAT),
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
            return new ITestCaseConfiguratorPage[] { new ConfigPages.StartTimerPage(action) };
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
            // An empty or missing output variable means the action only starts the timer, and the
            // format keys below are never read.
            string outputVar = Helpers.Configuration.GetOptionalStringParameterValue(action, CFG_OUTPUT_VARIABLE, inputArgs);

            // This default is never used on its own; timeFormat and ownTimeFormat only take effect
            // when an output variable is set.
            DateTimeFormat timeFormat = DateTimeFormat.OwnFormat;
            string ownTimeFormat = null;
            if (!string.IsNullOrEmpty(outputVar))
            {
                string str = Helpers.Configuration.GetStringParameterValue(action, CFG_TIME_FORMAT, true, inputArgs);
                // Formats are parsed before the timer starts, so a misspelled format aborts with a
                // precondition error and no timer is started.
                if (!Enum.TryParse<DateTimeFormat>(str, out timeFormat))
                    throw new TestPreconditionsException(Strings.Error_InvalidModeForTimeFormat);

                // Only the OwnFormat mode needs the user-supplied pattern; for every other mode
                // ownTimeFormat stays null.
                if (timeFormat == DateTimeFormat.OwnFormat)
                    ownTimeFormat = Helpers.Configuration.GetStringParameterValue(action, CFG_OWN_TIME_FORMAT, true, inputArgs);
            }
            try
            {
                // The timer is started even when no output is wanted; the returned start time is
                // only needed for the output variable.
                DateTime time = TimerHelper.StartTimer(timerName, context);
                if (!string.IsNullOrEmpty(outputVar))
                {
                    // The converter is fetched only after the timer has started, so a missing
                    // converter fails the test while the timer is already running.
                    IConverterToIEC2 provider = SystemInstances.LanguageModelMgr.GetConverterToIEC(/* initialized = */ true, /* ascii = */ true, DisplayMode.Declaration) as IConverterToIEC2;
                    if (provider == null)
                        throw new TestFailedException(Strings.Error_NoInstanceOfIConverterToIEC2);
                    outputArgs[outputVar].Value = ConvertDateTime(provider, time, timeFormat, ownTimeFormat);
                }
            }
            catch (TestFailedException) { throw; }
            catch (Exception ex)
            {
                // Any other error is wrapped so the runner sees a TestFailedException with the
                // original as inner exception; TestFailedException itself is rethrown unwrapped
                // above so the prefix is not added twice.
                throw new TestFailedException(Strings.Error_FailedToStartTimer + ex.Message, ex);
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
            string sValue;
            if (!helper.ValidateStringParameterValue(action, CFG_TIMER_NAME, true, out message))
                result.Add(message);
            
            bool isSet;
            // isSet tells whether an output variable was configured; it gates the format checks
            // exactly as the non-empty check on outputVar gates them in Execute.
            if (!helper.ValidateOptionalNonEmptyStringParameterValue(action, CFG_OUTPUT_VARIABLE, out isSet, out message))
                result.Add(message);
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
                        // A format text that is present but is not a DateTimeFormat name yields an
                        // error message citing the key and the offending value.
                        result.Add(Factories.MessageFactory.CreateConfigurationMessage(Severity.Error, Strings.Error_InvalidModeForTimeFormat, CFG_TIME_FORMAT, sValue));
                    }
                }
                else result.Add(message);
            }

            // An empty list means the configuration is valid.
            return result;
        }
    }
}
