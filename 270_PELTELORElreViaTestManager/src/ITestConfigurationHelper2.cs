using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// facilitates evaluation of configuration parameters of test actions
    /// </summary>
    [ReleasedInterface]
    public interface ITestConfigurationHelper2 : ITestConfigurationHelper
    {
        /// <summary>
        /// Validate a string parameter.
        /// </summary>
        /// <param name="action">action which parameter are contained</param>
        /// <param name="stParam">Param must be one of the enumeration</param>
        /// <param name="bCheckForEmpty">true, if string can be empty</param>
        /// <param name="message">detailed error report including on wrong matter.</param>
        /// <returns>true, if value is valid, otherwise false.</returns>
        bool ValidateStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty, out IConfigurationMessage message);
        /// <summary>
        /// Evaluates the string value.
        /// </summary>
        /// <inheritdoc cref="ValidateStringParameterValue(Storage.ITestAction, string, bool, out Engine.IConfigurationMessage)"/>
        /// <param name="stValue">full string value of the parameter</param>
        bool ValidateStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty, out string stValue, out IConfigurationMessage message);
        /// <summary>
        /// Validates that the string parameters may not be empty (or null).
        /// </summary>
        /// <param name="action">Action which parameter are contained.</param>
        /// <param name="stParam">Parameter name.</param>
        /// <param name="message">Detailed error report including on wrong matter.</param>
        /// <returns>true, if value is valid, otherwise false.</returns>
        bool ValidateOptionalNonEmptyStringParameterValue(ITestAction action, string stParam, out IConfigurationMessage message);
        /// <summary>
        /// Validates that the string parameters may not be empty (or null).
        /// </summary>
        /// <param name="action">Action which parameter are contained.</param>
        /// <param name="stParam">Parameter name.</param>
        /// <param name="bExists">sets bool value depending on whether string may or may not exist</param>
        /// <param name="message">Detailed error report including on wrong matter.</param>
        /// <returns>true, if value is valid, otherwise false.</returns>
        bool ValidateOptionalNonEmptyStringParameterValue(ITestAction action, string stParam, out bool bExists, out IConfigurationMessage message);
        /// <summary>
        /// validate a integer parameter.
        /// </summary>
        /// <param name="action">action which parameter are contained</param>
        /// <param name="stParam">Param must be one of the enumeration</param>
        /// <param name="bNonNegative">true, if value has to be positive.</param>
        /// <param name="bNonZero">true, if value has to be unequal to zero.</param>
        /// <param name="message">detailed error report including on wrong matter.</param>
        /// <returns>true if parameter valid</returns>
        bool ValidateIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out IConfigurationMessage message);
        /// <summary>
        /// Evaluates the integer parameter value.
        /// </summary>
        /// <inheritdoc cref=" ValidateIntParameterValue(Storage.ITestAction, string, bool, bool, out Engine.IConfigurationMessage)"/>
        /// <param name="nValue"> value of the parameter</param>
        bool ValidateIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out int nValue, out IConfigurationMessage message);
        /// <summary>
        /// Validates the optional integer parameter value
        /// </summary>
        /// <param name="action">action which parameter are contained</param>
        /// <param name="stParam">Param must be one of the enumeration</param>
        /// <param name="bNonNegative">true, if value has to be non-negative.</param>
        /// <param name="bNonZero">true, if value has to be non-zero.</param>
        /// <param name="message">detailed error report including on wrong matter.</param>
        /// <returns>true, if parameter valid or not existing</returns>
        bool ValidateOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out IConfigurationMessage message);
        /// <summary>
        /// validate a boole parameter.
        /// </summary>
        /// <param name="action">action which parameter are contained</param>
        /// <param name="stParam">Param must be one of the enumeration</param>
        /// <param name="message">detailed error report including on wrong matter.</param>
        /// <returns>true, if value is valid, otherwise false.</returns>
        bool ValidateBoolParameterValue(ITestAction action, string stParam, out IConfigurationMessage message);
        /// <summary>
        /// Evaluates the value of a boolean parameter.
        /// </summary>
        /// <inheritdoc cref="ValidateBoolParameterValue(Storage.ITestAction, string, out Engine.IConfigurationMessage)"/>
        /// <param name="bValue">boolean value of the <paramref name="stParam"/></param>
        bool ValidateBoolParameterValue(ITestAction action, string stParam, out bool bValue, out IConfigurationMessage message);
        /// <summary>
        /// Validates or the boolean parameter value
        /// </summary>
        /// <param name="action">action which parameter are contained</param>
        /// <param name="stParam">Param must be one of the enumeration</param>
        /// <param name="message">detailed error report including on wrong matter.</param>
        /// <returns>true, if value is valid, otherwise false.</returns>
        bool ValidateOptionalBoolParameterValue(ITestAction action, string stParam, out IConfigurationMessage message);

        /// <summary>
        /// Validates a decimal parameter.
        /// </summary>
        /// <param name="action">action which parameter are contained</param>
        /// <param name="stParam">Param must be one of the enumeration</param>
        /// <param name="bNonNegative">true, if value has to be positive.</param>
        /// <param name="bNonZero">true, if value has to be unequal to zero.</param>
        /// <param name="message">detailed error report including on wrong matter.</param>
        /// <returns>true if parameter valid</returns>
        bool ValidateDecimalParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out IConfigurationMessage message);
        /// <summary>
        /// Evaluates the decimal parameter value.
        /// </summary>
        /// <inheritdoc cref="ValidateDecimalParameterValue(Storage.ITestAction, string, bool, bool, out Engine.IConfigurationMessage)"/>
        /// <param name="dValue">value of the parameter</param>
        bool ValidateDecimalParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, out decimal dValue, out IConfigurationMessage message);
    }
}
