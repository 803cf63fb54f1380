using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// facilitates evaluation of configuration parameters of test actions
    /// </summary>
    [ReleasedInterface]
    public interface ITestConfigurationHelper
    {
        /// <summary>
        /// Extract the string parameter identified by the ParameterID from the action configuration
        /// </summary>
        /// <param name="action">given test action configuration</param>
        /// <param name="stParam">string identifier of the parameter, given in the ParameterID attribute</param>
        /// <param name="bCheckForEmpty">true, if an exception is thrown, when the parameter is an empty string</param>
        string GetStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty);
        /// <summary>
        /// Extract the string parameter identified by the ParameterID from the action configuration.
        /// </summary>
        /// <param name="action">given test action configuration</param>
        /// <param name="stParam">string identifier of the parameter, given in the ParameterID attribute</param>
		/// <seealso cref="IArgumentsHelper.SubstitutePlaceHolders"/>
		/// <seealso cref="IArgumentsHelper2.SubstitutePlaceHolders"/>
        string GetOptionalStringParameterValue(ITestAction action, string stParam);

		/// <inheritdoc cref="GetStringParameterValue(ITestAction, string, bool, Execution.ITestCaseInputArguments)"/>
		string GetStringParameterValue(ITestAction action, string stParam, bool bCheckForEmpty, ITestCaseInputArguments inputArgs);
		/// <inheritdoc cref="GetOptionalStringParameterValue(ITestAction, string, Execution.ITestCaseInputArguments)"/>
		string GetOptionalStringParameterValue(ITestAction action, string stParam, ITestCaseInputArguments inputArgs);

		/// <summary>
		/// Extract the numeric parameter identified by the ParameterID from the action configuration
		/// </summary>
		/// <param name="action">given test action configuration</param>
		/// <param name="stParam">string identifier of the parameter, given in the ParameterID attribute</param>
		/// <param name="bNonNegative">true, if an exception is thrown, when the parameter is less than zero</param>
		int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative);
		/// <summary>
		/// Extract the numeric parameter identified by the ParameterID from the action configuration
		/// </summary>
		/// <param name="action">given test action configuration</param>
		/// <param name="stParam">string identifier of the parameter, given in the ParameterID attribute</param>
		/// <param name="bNonNegative">true, if an exception is thrown, when the parameter is less than zero</param>
		/// <seealso cref="IArgumentsHelper.SubstitutePlaceHolders"/>
		/// <seealso cref="IArgumentsHelper2.SubstitutePlaceHolders"/>
		int GetOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative);

		/// <inheritdoc cref="GetIntParameterValue(ITestAction, string, bool, Execution.ITestCaseInputArguments)"/>
		int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative, ITestCaseInputArguments inputArgs);
		/// <inheritdoc cref="GetOptionalIntParameterValue(ITestAction, string, bool, Execution.ITestCaseInputArguments)"/>
		int GetOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative, ITestCaseInputArguments inputArgs);

		/// <inheritdoc cref="GetIntParameterValue(ITestAction, string, bool, bool)"/>
		int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero);
		/// <inheritdoc cref="GetOptionalIntParameterValue(ITestAction, string, bool, bool)"/>
		int GetOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero);
		/// <inheritdoc cref="GetIntParameterValue(ITestAction, string, bool, bool, Execution.ITestCaseInputArguments)"/>
		int GetIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, ITestCaseInputArguments inputArgs);
		/// <inheritdoc cref="GetOptionalIntParameterValue(ITestAction, string, bool, bool, Execution.ITestCaseInputArguments)"/>
		int GetOptionalIntParameterValue(ITestAction action, string stParam, bool bNonNegative, bool bNonZero, ITestCaseInputArguments inputArgs);
        
        /// <summary>
        /// Extract the boolean parameter identified by the ParameterID from the action configuration
        /// </summary>
        /// <param name="action">given test action configuration</param>
        /// <param name="stParam">string identifier of the parameter, given in the ParameterID attribute</param>
        bool GetBoolParameterValue(ITestAction action, string stParam);
        /// <summary>
        /// Extract the boolean parameter identified by the ParameterID from the action configuration
        /// </summary>
        /// <param name="action">given test action configuration</param>
        /// <param name="stParam">string identifier of the parameter, given in the ParameterID attribute</param>
        bool GetOptionalBoolParameterValue(ITestAction action, string stParam);
        /// <inheritdoc cref="GetBoolParameterValue(ITestAction, string, Execution.ITestCaseInputArguments)"/>
		bool GetBoolParameterValue(ITestAction action, string stParam, ITestCaseInputArguments inputArgs);
		/// <inheritdoc cref="GetOptionalBoolParameterValue(ITestAction, string, Execution.ITestCaseInputArguments)"/>
		bool GetOptionalBoolParameterValue(ITestAction action, string stParam, ITestCaseInputArguments inputArgs);
	}
}
