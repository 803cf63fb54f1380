/*
 * Shared helpers for test actions: names of configuration entries, a check for format
 * placeholders, and readers that fetch required or optional string, int and float parameters
 * through TestConfigurationHelper, passing test case input arguments along when they are given.
 * The optional readers fall back to the caller's default when an entry is absent. The int and
 * float readers throw a missing-entry exception when the entry's text does not parse. SetValue
 * writes or removes an entry, so later reads of that entry reflect it.
 */
using System;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using APEnvironment;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
    internal static class Common
    {
        #region config entries

        internal static readonly string CFG_TIMERNAME = "TimerName";

        internal static readonly string CFG_MAXEXPECTEDDURATION = "MaxExpectedDuration";

        internal static readonly string CFG_LOGFILE = "LogFile";

        internal static readonly string CFG_CATEGORY = "Category";

        internal static readonly string CFG_COUNTER = "Counter";

        internal static readonly string CFG_MAXEXPECTEDVALUE = "MaxExpectedValue";

        internal static readonly string CFG_LOGINTERVAL = "LogInterval";

        #endregion config entries


        /// <summary>
        /// A single shared zero-length array that can be returned where no entries are described,
        /// instead of allocating a new one each time.
        /// </summary>
        internal static readonly ITestConfigurationEntryDescription[] EMPTY_CONFIG_ENTRIES = new ITestConfigurationEntryDescription[0];


        /// <summary>
        /// Returns true when the text has a '{' that is not the first half of a "{{" pair, since
        /// doubled braces are skipped as literal braces. "a{{b" finds '{' at index 1, sees a second
        /// '{', resumes at index 3, finds no more and returns false; "x{0}" returns true.
        /// </summary>
        internal static bool ContainsPlaceholder(string stVal)
        {
            if (string.IsNullOrEmpty(stVal))
                return false;

            int nSearchIndex = 0;
            int nIndex = 0;
            while (true)
            {
                nIndex = stVal.IndexOf('{', nSearchIndex);
                if (nIndex < 0)
                    return false;
                // A '{' in the last position has no following character, so it also counts as a
                // placeholder: "ab{" returns true.
                if (nIndex >= (stVal.Length - 1) || stVal[nIndex + 1] != '{')
                    break;
                nSearchIndex = nIndex + 2;
            }
            return true;
        }

        internal static string GetRequiredString(ITestAction action, string stEntryName, ITestCaseInputArguments inputArgs)
        {
            // Chooses the helper overload by whether input arguments were supplied, so a null is
            // never handed to the overload that takes them.
            return inputArgs != null
                ? TestConfigurationHelper.GetStringParameterValue(action, stEntryName, false, inputArgs)
                : TestConfigurationHelper.GetStringParameterValue(action, stEntryName, false);
        }

        internal static string GetOptionalString(ITestAction action, string stEntryName, string stDefaultValue, ITestCaseInputArguments inputArgs = null)
        {
            string stValue = inputArgs != null
                                ? TestConfigurationHelper.GetOptionalStringParameterValue(action, stEntryName, inputArgs)
                                : TestConfigurationHelper.GetOptionalStringParameterValue(action, stEntryName);
            // A null from the helper is treated as "not configured"; an empty string is returned
            // as is, not replaced by the default.
            return stValue != null ? stValue : stDefaultValue;
        }

        internal static int GetRequiredInt(ITestAction action, string stEntryName, ITestCaseInputArguments inputArgs)
        {
            return TestConfigurationHelper.GetIntParameterValue(action, stEntryName, false, inputArgs);
        }

        internal static int GetOptionalInt(ITestAction action, string stEntryName, int nDefaultValue, ITestCaseInputArguments inputArgs)
        {
            string stValue = TestConfigurationHelper.GetOptionalStringParameterValue(action, stEntryName, inputArgs);
            if (stValue != null)
            {
                int nValue;
                // Parsing follows the current culture: "12" gives 12, while "1.5" or "abc" leads
                // to the exception below rather than to the default.
                if (int.TryParse(stValue, out nValue))
                    return nValue;
                throw new MissingTestActionConfigurationEntryException(
                    string.Format(Properties.Resources.ConfigurationEntryMustBeInt, stEntryName)
                    , action.Title, stEntryName, TestRunner.NAME);
            }
            return nDefaultValue;
        }

        internal static float GetOptionalFloat(ITestAction action, string stEntryName, float fDefaultValue, ITestCaseInputArguments inputArgs)
        {
            string stValue = TestConfigurationHelper.GetOptionalStringParameterValue(action, stEntryName, inputArgs);
            if (stValue != null)
            {
                float fValue;
                // float.TryParse uses the current culture, so whether "1.5" or "1,5" parses
                // depends on it.
                if (float.TryParse(stValue, out fValue))
                    return fValue;
                throw new MissingTestActionConfigurationEntryException(
                    string.Format(Properties.Resources.ConfigurationEntryMustBeFloat, stEntryName)
                    , action.Title, stEntryName, TestRunner.NAME);
            }
            return fDefaultValue;
        }

        /// <summary>
        /// A null value deletes the entry, and deleting one that is absent does nothing; otherwise
        /// an existing entry is overwritten and a missing one is added.
        /// </summary>
        internal static void SetValue(ITestAction action, string stEntryName, string stValue)
        {
            if (stValue == null)
            {
                if (action.Configuration.Contains(stEntryName))
                    action.Configuration.Remove(stEntryName);
            }
            else
            {
                if (action.Configuration.Contains(stEntryName))
                    action.Configuration[stEntryName].Value = stValue;
                else
                    action.Configuration.Add(stEntryName).Value = stValue;
            }
        }
    }
}
