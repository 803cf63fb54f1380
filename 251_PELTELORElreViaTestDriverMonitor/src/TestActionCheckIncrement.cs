using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Utilities.RangeMatch;
using System.Linq;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    /// <summary>
    /// Checks if the values of a variable grow (at least incrementally) in a configured time interval.
    /// </summary>
    internal static class TestActionCheckIncrement
    {
        /// <summary>
        /// The Pou driver verb for TestActionCheckIncrement.
        /// </summary>
        public const string VERB = "CheckIncrement";

        /// <summary>Name of the configuration parameter defining the increment size.</summary>
        public const string CFG_INCREMENT_BY = "IncrementBy";
        /// <summary>Name of the configuration parameter defining the expected increment size.</summary>
        public const string CFG_SEXPECTED_INCREMENT = "SExpectedIncrement";

        /// <summary>Name of the configuration parameter defining the lower bound of the wrap around range.</summary>
        public const string CFG_INCREMENT_LOWER_BOUND = "IncrementLowerBound";

        /// <summary>Name of the configuration parameter defining the upper bound of the wrap around range.</summary>
        public const string CFG_INCREMENT_UPPER_BOUND = "IncrementUpperBound";

        /// <summary>Name of the configuration parameter defining the expected value range matching tolereance type.</summary>
        public const string CFG_TOLERANCE_TYPE = "ToleranceType";

        /// <summary>Name of the configuration parameter defining the expected value range matching tolereance value.</summary>
        public const string CFG_TOLERANCE_VALUE = "ToleranceValue";

        /// <summary>
        /// Executes this instance. This function is called by the
        /// <see cref="PELTELOR.ElreVia.TestManager.Execution.TestDriverManager"/> if the <see cref="VERB"/>
        /// of a test action is called.
        /// </summary>
        /// <param name="action">The test action being executed.</param>
        /// <param name="inputArgs">The input-arguments of the test case, not null.</param>
        /// <param name="outputArgs">The output-arguments of the test case, not null.</param>
        /// <param name="context">The context in which the test actions body is executed.
        /// Can be null for certain test actions. When interfaces with additional information are
        /// defined, they must be requested via cast to the appropriate interface.</param>
        /// <exception cref="PELTELOR.ElreVia.TestManager.Execution.TestPreconditionsException"/>
        /// <exception cref="PELTELOR.ElreVia.TestManager.Execution.TestActionConfigurationEntryException"/>
        /// <exception cref="PELTELOR.ElreVia.TestManager.Execution.TestExecutionInternalException"/>
        /// <exception cref="PELTELOR.ElreVia.TestManager.Execution.TestFailedException"/>
        /// <exception cref="PELTELOR.ElreVia.TestManager.Execution.TestDataEntryAccessException"/>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // Any exception that is not already a TestManagerException is turned into a
            // TestFailedException by the outer catch, so callers only ever see test-manager
            // exception types.
            try
            {
                if (SystemInstances.Engine.Projects.PrimaryProject == null)
                {
                    throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
                }

                // parse configuration
                ITestDataAccess testDataAccess = Helpers.CreateTestDataAccess(action);
                // The model's configuration errors are collected first and thrown as a single
                // message before any monitoring starts.
                CheckIncrementModel model = new CheckIncrementModel();
                model.Load(testDataAccess);

                string errorMsg = model.GetConfigurationErrors();
                if (errorMsg != null)
                {
                    throw new TestActionConfigurationEntryException(errorMsg, "");
                }
                // a string parameter must be specified; get also all default values
                string valueExpr = Helpers.Configuration.GetStringParameterValue(action, "SReadVariable", true);
                int nMonitoringIntervalMs;
                // The monitoring interval is an out value of this call, so it must come before
                // every duration and jitter check below.
                IOnlineVarRef ovrValue = TestActionBase.CreateOnlineVarRef(Helpers.Arguments.SubstitutePlaceHolders(valueExpr, inputArgs, "SReadVariable"), out nMonitoringIntervalMs);
                List<MeasuredValue> measuredValues;
                try
                {
                    // estimate the duration needed for these tests, wait some first test attempts
                    decimal estimatedDurationMs = (model.Loops + 2) * (decimal)model.CycleTimeMs + (2 * nMonitoringIntervalMs);
                    if (model.ToleranceType == ToleranceTypes.JitterTime)
                    {
                        // With JitterTime, a tolerance shorter than one monitoring interval could
                        // never be observed, so it is rejected as a configuration error.
                        if (model.ToleranceValue < nMonitoringIntervalMs)
                        {
                            throw new TestActionConfigurationEntryException(
                                string.Format(Strings.Error_JitterIntervalSmallerThanMontioringInterval, 
                                    model.ToleranceValue, nMonitoringIntervalMs), "");
                        }
                        estimatedDurationMs += model.ToleranceValue;
                    }
                    // The duration is kept in decimal until this check because CollectValues takes
                    // an int. The cast further down is only reached when the value fits.
                    if (estimatedDurationMs > int.MaxValue)
                    {
                        throw new TestActionConfigurationEntryException(
                            string.Format(Strings.Error_TestDurationToLong,
                                model.Loops, model.CycleTimeMs, model.ToleranceType, estimatedDurationMs), "");
                    }
                    // A cycle shorter than the monitoring interval would let increments be skipped
                    // between samples, so the expected values could not be matched.
                    if (model.CycleTimeMs < nMonitoringIntervalMs)
                    {
                        throw new TestActionConfigurationEntryException(
                            string.Format(Strings.Error_CycleTimeSmallerThanMonitoringInterval,
                                model.CycleTimeMs, nMonitoringIntervalMs), "");
                    }

                    measuredValues = CollectValues(ovrValue, (int)estimatedDurationMs, nMonitoringIntervalMs, context);
                }
                finally
                {
                    // The variable reference is released whether or not collection threw,
                    // including when one of the configuration checks above fails.
                    if (ovrValue != null)
                    {
                        ovrValue.Release();
                    }
                }
                // Five is the minimum sample count. After the first value is dropped, at least
                // four remain, so there is still a base value and several later points to compare.
                if (measuredValues.Count < 5)
                {
                    throw new TestFailedException(Strings.Error_WeDidNotReceiveEnoughMonitoringValuesForThisCheckAt + DumpValues(measuredValues));
                }

                // perform the validation
                if (model.WrapAround)
                {
                    // check if all values are in the wrap around range
                    foreach (MeasuredValue mv in measuredValues)
                    {
                        // This check runs before the first sample is removed, so every sample,
                        // including the dropped one, must lie inside [Lower, Upper].
                        if (mv.Value < model.Lower || mv.Value > model.Upper)
                        {
                            throw new TestFailedException(string.Format(Strings.Error_ValueOutOfWrapRange, mv.Value) + DumpValues(measuredValues));
                        }
                    }
                }
                // remove the first measured value, because we don't know how long it has been at this value
                measuredValues.RemoveAt(0);

                // Samples arrive only once per monitoring interval, so each expected time gets
                // plus or minus 1.5 intervals. For example, a 100 ms interval gives a 150 ms
                // window on each side.
                TimeSpan jitter = TimeSpan.FromMilliseconds(nMonitoringIntervalMs * 1.5);

                var value0 = measuredValues[0];
                int loops = (int)model.Loops;
                for (int i = 1; i <= loops; i++)
                {
                    AbstractRange<decimal> expectedValueRange;

                    decimal expectedValue;
                    if (model.WrapAround)
                    {
                        // The wrap range is inclusive at both ends, so the number of distinct
                        // values is Upper - Lower + 1. For example, [0, 9] has 10 values.
                        decimal delta = model.Upper - model.Lower + Decimal.One;
                        // The decimal % keeps the sign of the dividend, so a negative IncrementBy
                        // can give a negative remainder. That case is shifted back by one full
                        // range.
                        decimal deltaValue = ((value0.Value - model.Lower + i * model.IncrementBy) % delta);
                        if (deltaValue < 0)
                        {
                            deltaValue += delta;
                        }
                        // Example: with Lower 0, Upper 9, a base of 8, IncrementBy 1 and i = 3, (8
                        // + 3) % 10 = 1, so the expected value is 1.
                        expectedValue = model.Lower + deltaValue;
                    }
                    else
                    {
                        expectedValue = value0.Value + i * model.IncrementBy;
                    }
                    // Create value range depending on the choosen tolerance type
                    switch (model.ToleranceType)
                    {
                        case ToleranceTypes.ExactMatch:
                        // JitterTime widens only the time window, not the value, so the value must
                        // match exactly.
                        case ToleranceTypes.JitterTime:
                            expectedValueRange = new SingleValueRange<decimal>(expectedValue);
                            break;
                        case ToleranceTypes.Absolute:
                            decimal absoluteDiff = model.ToleranceValue;
                            expectedValueRange = CreateValueRange(expectedValue, absoluteDiff, model);
                            break;
                        case ToleranceTypes.Relative:
                            // The relative tolerance is a percentage of the expected value. For
                            // example, 5% of 200 gives plus or minus 10, and an expected value of
                            // 0 gives no tolerance at all.
                            decimal relativeDiff = System.Math.Abs(expectedValue) * model.ToleranceValue / 100;
                            expectedValueRange = CreateValueRange(expectedValue, relativeDiff, model);
                            break;
                        default:
                            throw new TestExecutionInternalException(model.ToleranceType.ToString());
                    }
                    // Expected times are measured from the first retained sample, not from when
                    // collection started.
                    DateTime expectedTime = value0.Timestamp + TimeSpan.FromMilliseconds((double)i * (double)model.CycleTimeMs);
                    // Create the time range depending on the monitering interval of the Target and the selected tolerance type
                    TimeSpan timeRange;
                    switch (model.ToleranceType)
                    {
                        case ToleranceTypes.Absolute:
                        case ToleranceTypes.Relative:
                        case ToleranceTypes.ExactMatch:
                            timeRange = jitter;
                            break;
                        case ToleranceTypes.JitterTime:
                            timeRange = jitter + TimeSpan.FromMilliseconds((double)model.ToleranceValue);
                            break;
                        default:
                            throw new TestExecutionInternalException(model.ToleranceType.ToString());
                    }
                    IntervalRange<DateTime> expectedTimeRange = new IntervalRange<DateTime>(expectedTime - timeRange, expectedTime + timeRange);

                    // A match needs one sample whose timestamp and value both fall in their
                    // ranges. Samples are not consumed, so one sample may satisfy more than one
                    // step.
                    if (!measuredValues.Any(v => expectedTimeRange.Contains(v.Timestamp) && expectedValueRange.Contains(v.Value)))
                    {
                        TimeSpan expectedDiff = expectedTime - value0.Timestamp;
                        // The tolerance window is reported relative to the base timestamp, to
                        // match the offsets that DumpValues prints.
                        IntervalRange<TimeSpan> toleranceRange = new IntervalRange<TimeSpan>(expectedTimeRange.Lower - value0.Timestamp, expectedTimeRange.Upper - value0.Timestamp);
                        throw new TestFailedException(
                            string.Format(Strings.Error_ExpectedValueNotFound, expectedValue, expectedDiff, expectedValueRange, toleranceRange) +
                             DumpValues(measuredValues));
                    }
                }
            }
            catch (TestManagerException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new TestFailedException(String.Format(Strings.Error_0Unexpected1, ex.GetType().Name, ex.Message));
            }
        }

        /// <summary>
        /// Builds the value range for a tolerance. With wrap-around, a range that crosses a bound
        /// is split into two intervals that fold back into [Lower, Upper].
        /// </summary>
        private static AbstractRange<decimal> CreateValueRange(decimal expectedValue, decimal diff, CheckIncrementModel model)
        {
            decimal valLower = expectedValue - diff;
            decimal valUpper = expectedValue + diff;
            if (!model.WrapAround)
            {
                return new IntervalRange<decimal>(expectedValue - diff, expectedValue + diff);
            }
            else
            {
                // If the tolerance covers the whole wrap range, any value inside that range is
                // accepted.
                if (valLower <= model.Lower && valUpper >= model.Upper)
                {
                    return new IntervalRange<decimal>(model.Lower, model.Upper);
                }
                else if (valLower >= model.Lower && valUpper <= model.Upper)
                {
                    return new IntervalRange<decimal>(valLower, valUpper);
                }
                else
                {
                    // The fold shift here is Upper - Lower, not the Upper - Lower + 1 used when
                    // computing the expected value.
                    decimal deltaValue = model.Upper - model.Lower;
                    if (valLower < model.Lower)
                    {
                        // The part below Lower is moved up to the top of the range. For example,
                        // [0, 9] with an expected value of 0 and a diff of 2 gives [0, 2] and [7,
                        // 9].
                        return new MultiIntervalRange<decimal>(
                            new IntervalRange<decimal>(model.Lower, valUpper),
                            new IntervalRange<decimal>(valLower + deltaValue, model.Upper));
                    }
                    else if (valUpper > model.Upper)
                    {
                        return new MultiIntervalRange<decimal>(
                            new IntervalRange<decimal>(model.Lower, valUpper - deltaValue),
                            new IntervalRange<decimal>(valLower, model.Upper));
                    }
                    else
                    {
                        // This is reached only when the range is wholly outside the bounds without
                        // crossing them, which the earlier branches leave as the sole remaining
                        // case.
                        throw new TestExecutionInternalException(
                            string.Format("CreateValueRange({0} +/- {1} for [{2}, {3}])", expectedValue, diff, model.Lower, model.Upper));
                    }
                }
            }
        }

        /// <summary>
        /// Creates a readable list of the measured values with their time offsets
        /// relative to the first value.
        /// </summary>
        /// <param name="values">The measured values.</param>
        /// <returns>The text representation of the values.</returns>
        private static string DumpValues(List<MeasuredValue> values)
        {
            // An empty list keeps the default start. The loop then adds nothing, and the result is
            // just "[]".
            DateTime start = default(DateTime);
            if (values.Count > 0)
            {
                start = values[0].Timestamp;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            for (int i = 0; i < values.Count; ++i)
            {
                MeasuredValue mv = values[i];
                // Format argument {0} (the index) is supplied but never referenced. Each entry
                // prints as the value followed by its millisecond offset from the first sample.
                sb.AppendFormat(" {2}({1}ms),",
                    i, (int)(values[i].Timestamp - start).TotalMilliseconds, mv.Value);
            }
            sb.Append("]");
            return sb.ToString();
        }

        /// <summary>
        /// Continues reading values of this online variable reference for the
        /// specified timespan
        /// </summary>
        /// <param name="ovr">The online var ref, must be in main monitoring state.</param>
        /// <param name="nDurationMs">The duration in which values are going to be collected.</param>
        /// <param name="monitoringIntervalMs">The interval in ms at which the values will be determined
        /// during the measurement.</param>
        /// <param name="context">The context.</param>
        /// <returns>Collection of <see cref="MeasuredValue"/>.</returns>
        private static List<MeasuredValue> CollectValues(IOnlineVarRef ovr, int nDurationMs, int monitoringIntervalMs,
            IExecutionContext context)
        {
            // The list is presized for about one sample per interval plus two. The interval must
            // be non-zero, or the division throws.
            List<MeasuredValue> values = new List<MeasuredValue>(nDurationMs / monitoringIntervalMs + 2);

            IExecutionContext4 context4 = context as IExecutionContext4;
            OnlineVarRefEventHandler eventHandler = delegate(IOnlineVarRef varRef)
            {
                // Samples whose state is not Ok are skipped without being recorded, so gaps only
                // show up as a lower sample count.
                if (ovr.State == VarRefState.Ok)
                {
                    MeasuredValue measure = new MeasuredValue(ovr.Value, ovr.Timestamp);
                    values.Add(measure);
                }
            };
            ovr.Changed += eventHandler;
            // Values are gathered only through the Changed event while this wait runs. The handler
            // is removed afterwards so later changes do not add to the returned list.
            APEnvironment.TestExecutionHelper.Wait(nDurationMs, context4);
            ovr.Changed -= eventHandler;

            // add last value:
            if (values.Count > 0 && ovr.State == VarRefState.Ok)
            {
                // The current value is appended only if its timestamp is newer than the last
                // recorded one, so a value that stayed constant until the end still appears once
                // at its own time.
                if (!values[values.Count - 1].Timestamp.Equals(ovr.Timestamp))
                {
                    values.Add(new MeasuredValue(ovr.Value, ovr.Timestamp));
                }
            }

            return values;
        }

        /// <summary>
        /// Validates the configuration.
        /// </summary>
        /// <param name="action">The test action to validate.</param>
        /// <returns>A list of validation messages.</returns>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 configuration = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage message;

            // check for CFG_SREADVARIABLE entry
            if (!configuration.ValidateStringParameterValue(action, "SReadVariable", true, out message))
            {
                messages.Add(message);
            }

            // check for CFG_SCOUNTLOOPS entry
            int countLoops;
            // Fewer than three loops is reported as a warning, not an error, so the action remains
            // usable.
            if (configuration.ValidateIntParameterValue(action, "SCountLoops", true, true, out countLoops, out message))
            {
                if (countLoops < 3)
                {
                    messages.Add(Helpers.MessageFactory.CreateConfigurationMessage(
                        Severity.Warning,
                        Strings.Error_NoOrNotEnoughLoopsConfiguredAtLeast3LoopsAreRequired,
                        "SCountLoops", countLoops.ToString()));
                }
            }
            else
            {
                messages.Add(message);
            }

            // check for CFG_SEXPECTED_INCREMENT entry
            int expectedIncrement;
            if (!configuration.ValidateIntParameterValue(action, CFG_SEXPECTED_INCREMENT, true, true, out expectedIncrement, out message))
            {
                messages.Add(message);
            }

            // check for CFG_TOLERANCE_TYPE and CFG_TOLERANCE_VALUE
            ToleranceTypes? toleranceType = null;
            string strToleranceType;
            if (configuration.ValidateStringParameterValue(action, CFG_TOLERANCE_TYPE, true, out strToleranceType, out message))
            {
                ToleranceTypes toleranceTypeTemp;
                if (Enum.TryParse<ToleranceTypes>(strToleranceType, out toleranceTypeTemp))
                {
                    toleranceType = toleranceTypeTemp;
                }
                else
                {
                    messages.Add(Helpers.MessageFactory.CreateConfigurationMessage(Severity.Warning,
                        Strings.Error_NoValidToleranceTypeConfigured, CFG_TOLERANCE_TYPE, strToleranceType));
                }
            }
            else
            {
                messages.Add(message);
            }
            // check for CFG_TOLERANCE_VALUE entry
            decimal toleranceValue = 0;
            if (toleranceType != null && toleranceType == ToleranceTypes.ExactMatch)
            {
                if (!configuration.ValidateDecimalParameterValue(action, CFG_TOLERANCE_VALUE, false, false, out toleranceValue, out message))
                {
                    messages.Add(message);
                }
            }

            // check that the test is in range
            decimal estimatedDurationMs = (decimal)(countLoops * expectedIncrement);
            if (toleranceType != null && toleranceType == ToleranceTypes.JitterTime)
            {
                estimatedDurationMs += toleranceValue;
            }
            if (estimatedDurationMs > int.MaxValue)
            {
                messages.Add(Helpers.MessageFactory.CreateConfigurationMessage(
                    Severity.Warning, string.Format(Strings.Error_TestDurationToLong,
                    countLoops, expectedIncrement, toleranceType, estimatedDurationMs), CFG_SEXPECTED_INCREMENT, expectedIncrement.ToString()));
            }

            // check for CFG_INCREMENT_BY entry
            if (!configuration.ValidateIntParameterValue(action, CFG_INCREMENT_BY, false, true, out message))
            {
                messages.Add(message);
            }

            ITestActionConfiguration cfg = action.Configuration;
            // The bounds are validated only when both are present. Wrap-around configuration needs
            // the pair together.
            if (cfg.Contains(CFG_INCREMENT_LOWER_BOUND) && cfg.Contains(CFG_INCREMENT_UPPER_BOUND))
            {
                decimal lowerBound;
                bool lowerValidated = configuration.ValidateDecimalParameterValue(action, CFG_INCREMENT_LOWER_BOUND, false, false, out lowerBound, out message);
                if (!lowerValidated)
                {
                    messages.Add(message);
                }
                decimal upperBound;
                bool upperValidated = configuration.ValidateDecimalParameterValue(action, CFG_INCREMENT_UPPER_BOUND, false, false, out upperBound, out message);
                if (!upperValidated)
                {
                    messages.Add(message);
                }
                // Bounds must satisfy Upper > Lower. This check runs only when both bounds parsed
                // successfully, so a parse failure is not reported twice.
                if (lowerValidated && upperValidated && upperBound <= lowerBound)
                {
                    messages.Add(Helpers.MessageFactory.CreateConfigurationMessage(Severity.Warning, Strings.Error_UpperBoundIsNotGreaterThanLowerBound, CFG_INCREMENT_UPPER_BOUND, upperBound.ToString()));
                }
            }
            return messages;
        }



        /// <summary>
        /// The basic description of configuration entries for test
        /// actions of this kind.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[] {
            Factories.ConfigEntry.CreateDescription("SReadVariable", Strings.Description_CFG_SREADVARIABLE),
            Factories.ConfigEntry.CreateDescription("SCountLoops", Strings.Description_CFG_SCOUNTLOOPS),
            Factories.ConfigEntry.CreateDescription(CFG_INCREMENT_BY, Strings.Description_CFG_INCREMENT_BY),
            Factories.ConfigEntry.CreateDescription(CFG_SEXPECTED_INCREMENT, Strings.Description_CFG_SEXPECTED_INCREMENT),
            Factories.ConfigEntry.CreateDescription(CFG_INCREMENT_LOWER_BOUND, Strings.Description_CFG_INCREMENT_LOWER_BOUND),
            Factories.ConfigEntry.CreateDescription(CFG_INCREMENT_UPPER_BOUND, Strings.Description_CFG_INCREMENT_UPPER_BOUND),
            Factories.ConfigEntry.CreateDescription(CFG_TOLERANCE_TYPE, Strings.Description_CFG_TOLERANCE_TYPE),
            Factories.ConfigEntry.CreateDescription(CFG_TOLERANCE_VALUE, Strings.Description_CFG_TOLERANCE_VALUE),
            };

        /// <summary>
        /// Stores the value and its timestamp.
        /// </summary>
        private class MeasuredValue
        {
            internal readonly decimal Value;
            internal readonly DateTime Timestamp;

            /// <summary>
            /// <para>Supports instances of:</para>
            /// <list type="bullet">
            /// <item><description><see cref="IConvertible"/></description></item>
            /// </list>
            /// </summary>
            /// <param name="rawValue">The raw value.</param>
            /// <param name="timestamp">The time the value was measured.</param>
            public MeasuredValue(object rawValue, DateTime timestamp)
            {
                IConvertible convertible = rawValue as IConvertible;
                if (convertible != null)
                {
                    // IConvertible values are converted with the invariant culture. A non-numeric
                    // string or an out-of-range value throws here.
                    Value = convertible.ToDecimal(CultureInfo.InvariantCulture);
                }
                else
                {
                    if (rawValue == null)
                    {
                        throw new ArgumentNullException("rawValue"); // NON-NLS
                    }

                    // The fallback accepts only integer text, so decimal points and exponents
                    // cause Parse to throw.
                    Value = decimal.Parse(rawValue.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                }
                Timestamp = timestamp;
            }

            /// <summary>
            /// Provides a human readable text for debugging
            /// </summary>
            /// <returns>
            /// A string that represents the current object.
            /// </returns>
            public override string ToString()
            {
                return string.Format("{0} at {1}", Value, Timestamp);
            }
        }
    }
}
