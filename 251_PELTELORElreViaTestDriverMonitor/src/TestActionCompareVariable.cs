/*
 * Runs the CompareVariable test action. It reads the variable expression, expected value, timeout
 * in milliseconds, compare type and, for Range, the end value from the action configuration,
 * substituting placeholders from the input arguments. It then opens a watch and repeats
 * ReadVariable and CompareVariable from TestActionBase until the comparison passes or the deadline
 * passes, releasing the watch in every case. ValidateConfiguration checks the same entries ahead
 * of execution and returns messages instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    static class TestActionCompareVariable
    {
        /// <summary>
        /// VERB doubles as the key of the variable entry, so the action name and its variable
        /// parameter share one string.
        /// </summary>
        public const string VERB = "CompareVariable";
        public const string CFG_COMPARE_VARIABLE = VERB;
        public const string CFG_COMPARE_VALUE = "CompareValue";
        public const string CFG_COMPARE_TYPE = "CompareType";
        public const string CFG_COMPARE_ENDRANGE = "CompareEndRange";

        /// <summary>
        /// A missing primary project raises a precondition error and a non-integer timeout raises a
        /// configuration error; failures while reading or comparing end as TestFailedException.
        /// With CompareTimeout 2000 the deadline is two seconds after dtStart. With 0 the deadline
        /// equals dtStart, so the value must be Ok and match on the first attempt.
        /// </summary>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string value;
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }

            value = Helpers.Configuration.GetStringParameterValue(action, CFG_COMPARE_VARIABLE, bCheckForEmpty: true);
            var stVariable = Helpers.Arguments.SubstitutePlaceHolders(value, inputArgs, CFG_COMPARE_VARIABLE);

            value = Helpers.Configuration.GetStringParameterValue(action, CFG_COMPARE_VALUE, bCheckForEmpty: true);
            var stValue = Helpers.Arguments.SubstitutePlaceHolders(value, inputArgs, CFG_COMPARE_VALUE);

            value = Helpers.Configuration.GetStringParameterValue(action, TestActionBase.CFG_COMPARE_TIMEOUT, bCheckForEmpty: true);
            int iCompareTimeOut;
            // Negative numbers parse here too; TimeSpan.FromMilliseconds then puts the deadline
            // before dtStart, which allows one attempt, as with 0.
            if (!int.TryParse(Helpers.Arguments.SubstitutePlaceHolders(value, inputArgs, TestActionBase.CFG_COMPARE_TIMEOUT), out iCompareTimeOut))
            {
                throw new TestActionConfigurationEntryException(Strings.Error_ConfigEntry_InvalidInteger, TestActionBase.CFG_COMPARE_TIMEOUT);
            }

            value = Helpers.Configuration.GetStringParameterValue(action, CFG_COMPARE_TYPE, bCheckForEmpty: true);
            var stCompareType = Helpers.Arguments.SubstitutePlaceHolders(value, inputArgs, CFG_COMPARE_TYPE);

            string stRange = null;
            // Only the exact text "Range" asks for CompareEndRange; for other compare types
            // stRange stays null.
            if (stCompareType.Equals("Range"))
            {
                value = Helpers.Configuration.GetStringParameterValue(action, CFG_COMPARE_ENDRANGE, bCheckForEmpty: true);
                stRange = Helpers.Arguments.SubstitutePlaceHolders(value, inputArgs, CFG_COMPARE_ENDRANGE);
            }

            // dtStart is also passed as the timestamp floor, so only values updated after this
            // point can satisfy the comparison.
            var dtStart = DateTime.Now;
            var dtEnd = dtStart + TimeSpan.FromMilliseconds(iCompareTimeOut);

            var varref = TestActionBase.CheckVariable(stVariable);
            var ovr = TestActionBase.CreateWatch(varref, stVariable);
            try
            {
                while (true)
                {
                    TestActionBase.ReadVariable(ovr, dtEnd);

                    // Other compare types pass an empty end value; CompareVariable only converts
                    // it for "Range".
                    var stLocalEndRange = "";
                    if (stCompareType == "Range")
                    {
                        stLocalEndRange = stRange;
                    }

                    try
                    {
                        TestActionBase.CompareVariable(ovr, stCompareType, stValue, stLocalEndRange, dtStart);
                        break;
                    }
                    catch (TestFailedException)
                    {
                        // Retrying depends on the wall clock: a failed comparison is repeated
                        // until dtEnd is reached. ReadVariable returns at once for an Ok watch,
                        // so the loop re-reads until a matching value comes in or time runs out.
                        if (DateTime.Now < dtEnd)
                        {
                            // Die Erwartung ist nicht erfüllt aber es gibt noch Zeit --> Die Abfrage wird wiederholt, 
                            // ggf. bis zum Erreichen des Timeouts
                            continue;
                        }
                        else
                        {
                            // Die Erwartung ist nicht erfüllt, der Timeout wurde erreicht --> Der TestCase schlägt fehl
                            throw;
                        }
                    }
                };
            }
            catch (TestFailedException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Exceptions other than TestFailedException get the compare-failure prefix and are
                // kept as inner exception.
                throw new TestFailedException(Strings.Error_FailedToCompareVariable + e.Message, e);
            }
            finally
            {
                if (ovr != null)
                {
                    // Runs on success, failure and timeout alike, so each call releases the watch
                    // it created.
                    ovr.Release();
                }
            }
        }

        /// <summary>
        /// Pairs each of the five configuration keys this action reads with its description text.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =
            new ITestConfigurationEntryDescription[]
            {
                Factories.ConfigEntry.CreateDescription(CFG_COMPARE_VARIABLE, Strings.Description_CFG_COMPARE_VARIABLE),
                Factories.ConfigEntry.CreateDescription(CFG_COMPARE_VALUE, Strings.Description_CFG_COMPARE_VALUE),
                Factories.ConfigEntry.CreateDescription(TestActionBase.CFG_COMPARE_TIMEOUT, Strings.Description_CFG_COMPARE_TIMEOUT),
                Factories.ConfigEntry.CreateDescription(CFG_COMPARE_TYPE, Strings.Description_CFG_COMPARE_TYPE),
                Factories.ConfigEntry.CreateDescription(CFG_COMPARE_ENDRANGE, Strings.Description_CFG_COMPARE_ENDRANGE)
            };

        /// <summary>
        /// Collects one message per invalid entry rather than stopping at the first, and returns an
        /// empty list when all entries are valid. CompareTimeout must be a non-negative integer,
        /// zero included.
        /// </summary>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            var helper = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> result = new List<IMessage>();
            IConfigurationMessage cfgMsg;

            // CompareVariable is compulsory
            if (!helper.ValidateStringParameterValue(action, CFG_COMPARE_VARIABLE, bCheckForEmpty: true, message: out cfgMsg))
            {
                result.Add(cfgMsg);
            }

            // CompareTimeout is compulsory
            if (!helper.ValidateIntParameterValue(action, TestActionBase.CFG_COMPARE_TIMEOUT, bNonNegative: true, bNonZero: false, message: out cfgMsg))
            {
                result.Add(cfgMsg);
            }

            // CompareValue is compulsory
            if (!helper.ValidateStringParameterValue(action, CFG_COMPARE_VALUE, bCheckForEmpty: true, message: out cfgMsg))
            {
                result.Add(cfgMsg);
            }

            // CompareType is compulsory. CompareEndRange needed only if the CompareType is 'Range'
            string compType;
            if (helper.ValidateStringParameterValue(action, CFG_COMPARE_TYPE, bCheckForEmpty: true, stValue: out compType, message: out cfgMsg))
            {
                // A CompareType containing '{' is not checked against "Range", so no end-range
                // message is raised for it here; Execute still requires the entry if the
                // substituted text is "Range".
                if (!compType.Contains('{'))
                {
                    if (compType == "Range" && !helper.ValidateStringParameterValue(action, CFG_COMPARE_ENDRANGE, bCheckForEmpty: true, message: out cfgMsg))
                    {
                        result.Add(cfgMsg);
                    }
                }
            }
            else
            {
                result.Add(cfgMsg);
            }

            return result;
        }
    }
}
