// Stand-in of the host's test manager plug-in (type TestConfigurationHelper): a plain replacement so the test drivers compile and run; not the real host.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Reads and checks the configuration entries of a test step. At run time a reference "{name}" in a value
    /// is replaced by the value of the test case's input argument of that name; a check before the run
    /// accepts such a value as it is.
    /// </summary>
    [TypeGuid("{511672DD-6AA8-40A5-8A81-E642DB9D1523}")]
    public class TestConfigurationHelper : ITestConfigurationHelper2
    {
        private static readonly Regex s_reference = new Regex(@"\{([^{}]+)\}");

        #region reading at run time

        public string GetStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty)
            => GetStringParameterValue(action, stParam, bCheckForEmpty, null);

        public string GetOptionalStringParameterValue(ITestAction action, string stParam)
            => GetOptionalStringParameterValue(action, stParam, null);

        public string GetStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty, ITestCaseInputArguments inputArgs)
        {
            string stValue = Resolve(Raw(action, stParam), inputArgs);
            if (stValue == null)
                throw new TestActionConfigurationEntryException($"The configuration entry '{stParam}' is missing.", stParam);
            if (bCheckForEmpty && stValue.Length == 0)
                throw new TestActionConfigurationEntryException($"The configuration entry '{stParam}' is empty.", stParam);
            return stValue;
        }

        public string GetOptionalStringParameterValue(ITestAction action, string stParam, ITestCaseInputArguments inputArgs)
            => Resolve(Raw(action, stParam), inputArgs);

        public int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative)
            => GetIntParameterValue(action, stParam, bNonNegative, false, null);

        public int GetOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative)
            => GetOptionalIntParameterValue(action, stParam, bNonNegative, false, null);

        public int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative, ITestCaseInputArguments inputArgs)
            => GetIntParameterValue(action, stParam, bNonNegative, false, inputArgs);

        public int GetOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative, ITestCaseInputArguments inputArgs)
            => GetOptionalIntParameterValue(action, stParam, bNonNegative, false, inputArgs);

        public int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero)
            => GetIntParameterValue(action, stParam, bNonNegative, bNonZero, null);

        public int GetOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero)
            => GetOptionalIntParameterValue(action, stParam, bNonNegative, bNonZero, null);

        public int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, ITestCaseInputArguments inputArgs)
        {
            string stValue = GetStringParameterValue(action, stParam, true, inputArgs);
            string stError = CheckInt(stParam, stValue, bNonNegative, bNonZero, out int nValue);
            if (stError != null)
                throw new TestActionConfigurationEntryException(stError, stParam);
            return nValue;
        }

        public int GetOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, ITestCaseInputArguments inputArgs)
        {
            string stValue = GetOptionalStringParameterValue(action, stParam, inputArgs);
            return string.IsNullOrEmpty(stValue) ? 0 : GetIntParameterValue(action, stParam, bNonNegative, bNonZero, inputArgs);
        }

        public bool GetBoolParameterValue(ITestAction action, string stParam)
            => GetBoolParameterValue(action, stParam, null);

        public bool GetOptionalBoolParameterValue(ITestAction action, string stParam)
            => GetOptionalBoolParameterValue(action, stParam, null);

        public bool GetBoolParameterValue(ITestAction action, string stParam, ITestCaseInputArguments inputArgs)
        {
            string stValue = GetStringParameterValue(action, stParam, true, inputArgs);
            if (!bool.TryParse(stValue, out bool bValue))
                throw new TestActionConfigurationEntryException($"The configuration entry '{stParam}' is no boolean value: {stValue}", stParam);
            return bValue;
        }

        public bool GetOptionalBoolParameterValue(ITestAction action, string stParam, ITestCaseInputArguments inputArgs)
        {
            string stValue = GetOptionalStringParameterValue(action, stParam, inputArgs);
            return !string.IsNullOrEmpty(stValue) && GetBoolParameterValue(action, stParam, inputArgs);
        }

        #endregion

        #region checking before the run

        public bool ValidateStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty, out IConfigurationMessage message)
            => ValidateStringParameterValue(action, stParam, bCheckForEmpty, out string _, out message);

        public bool ValidateStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty, out string stValue, out IConfigurationMessage message)
        {
            stValue = Raw(action, stParam);
            message = null;
            if (stValue == null)
                message = Error($"The configuration entry '{stParam}' is missing.", stParam, null);
            else if (bCheckForEmpty && stValue.Length == 0)
                message = Error($"The configuration entry '{stParam}' is empty.", stParam, stValue);
            return message == null;
        }

        public bool ValidateOptionalNonEmptyStringParameterValue(ITestAction action, string stParam, out IConfigurationMessage message)
            => ValidateOptionalNonEmptyStringParameterValue(action, stParam, out bool _, out message);

        public bool ValidateOptionalNonEmptyStringParameterValue(ITestAction action, string stParam, out bool bExists, out IConfigurationMessage message)
        {
            bExists = Raw(action, stParam) != null;
            message = null;
            return !bExists || ValidateStringParameterValue(action, stParam, true, out message);
        }

        public bool ValidateIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out IConfigurationMessage message)
            => ValidateIntParameterValue(action, stParam, bNonNegative, bNonZero, out int _, out message);

        public bool ValidateIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out int nValue, out IConfigurationMessage message)
        {
            nValue = 0;
            if (!ValidateStringParameterValue(action, stParam, true, out string stValue, out message))
                return false;
            if (IsReference(stValue))
                return true;
            string stError = CheckInt(stParam, stValue, bNonNegative, bNonZero, out nValue);
            if (stError != null)
                message = Error(stError, stParam, stValue);
            return message == null;
        }

        public bool ValidateOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out IConfigurationMessage message)
        {
            message = null;
            return string.IsNullOrEmpty(Raw(action, stParam)) || ValidateIntParameterValue(action, stParam, bNonNegative, bNonZero, out message);
        }

        public bool ValidateBoolParameterValue(ITestAction action, string stParam, out IConfigurationMessage message)
            => ValidateBoolParameterValue(action, stParam, out bool _, out message);

        public bool ValidateBoolParameterValue(ITestAction action, string stParam, out bool bValue, out IConfigurationMessage message)
        {
            bValue = false;
            if (!ValidateStringParameterValue(action, stParam, true, out string stValue, out message))
                return false;
            if (IsReference(stValue) || bool.TryParse(stValue, out bValue))
                return true;
            message = Error($"The configuration entry '{stParam}' is no boolean value: {stValue}", stParam, stValue);
            return false;
        }

        public bool ValidateOptionalBoolParameterValue(ITestAction action, string stParam, out IConfigurationMessage message)
        {
            message = null;
            return string.IsNullOrEmpty(Raw(action, stParam)) || ValidateBoolParameterValue(action, stParam, out message);
        }

        public bool ValidateDecimalParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out IConfigurationMessage message)
            => ValidateDecimalParameterValue(action, stParam, bNonNegative, bNonZero, out decimal _, out message);

        public bool ValidateDecimalParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out decimal dValue, out IConfigurationMessage message)
        {
            dValue = 0;
            if (!ValidateStringParameterValue(action, stParam, true, out string stValue, out message))
                return false;
            if (IsReference(stValue))
                return true;
            if (!decimal.TryParse(stValue, NumberStyles.Number, CultureInfo.InvariantCulture, out dValue))
                message = Error($"The configuration entry '{stParam}' is no number: {stValue}", stParam, stValue);
            else if (bNonNegative && dValue < 0)
                message = Error($"The configuration entry '{stParam}' must not be negative: {stValue}", stParam, stValue);
            else if (bNonZero && dValue == 0)
                message = Error($"The configuration entry '{stParam}' must not be zero.", stParam, stValue);
            return message == null;
        }

        #endregion

        private static string Raw(ITestAction action, string stParam)
        {
            return action.Configuration[stParam]?.Value;
        }

        private static bool IsReference(string stValue)
        {
            return s_reference.IsMatch(stValue);
        }

        private static string Resolve(string stValue, ITestCaseInputArguments inputArgs)
        {
            if (stValue == null || inputArgs == null)
                return stValue;
            return s_reference.Replace(stValue, m =>
            {
                ITestCaseInputArgument argument = inputArgs.Contains(m.Groups[1].Value) ? inputArgs[m.Groups[1].Value] : null;
                return argument != null ? Convert.ToString(argument.Value, CultureInfo.InvariantCulture) : m.Value;
            });
        }

        private static string CheckInt(string stParam, string stValue, bool bNonNegative, bool bNonZero, out int nValue)
        {
            if (!int.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
                return $"The configuration entry '{stParam}' is no integer: {stValue}";
            if (bNonNegative && nValue < 0)
                return $"The configuration entry '{stParam}' must not be negative: {stValue}";
            if (bNonZero && nValue == 0)
                return $"The configuration entry '{stParam}' must not be zero.";
            return null;
        }

        private static IConfigurationMessage Error(string stText, string stParam, string stValue)
        {
            return new ConfigurationMessage(Severity.Error, stText, stParam, stValue);
        }
    }
}
