using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Helpers;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModelCache;
using PELTELOR.ElreVia.Core.Management;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarRefParser;
using Factories = PELTELOR.ElreVia.TestDriverMonitoring.Factories;
using Helpers = PELTELOR.ElreVia.TestDriverMonitoring.Helpers;
using Strings = PELTELOR.ElreVia.TestDriverMonitoring.Strings;

namespace PELTELOR.ElreVia.TestDriverMonitoring
{
    #region Test Action ReadVariable
    
    /// <summary>
    /// TestAction for the verb "ReadVariable"
    /// </summary>
    internal static class TestActionReadVariable
    {
        /// <summary>
        /// Verb
        /// </summary>
        public const string VERB = "ReadVariable";

        /// <summary>
        /// Max. time to wait to for variable value to appear in cache
        /// </summary>
        public const int TIMEOUT_CHANGED = 10000;

        #region Execution members
        
        /// <summary>
        /// Execute the TestAction
        /// </summary>
        /// <param name="action">TestAction instance</param>
        /// <param name="inputArgs">Input Arguments</param>
        /// <param name="outputArgs">Output Arguments</param>
        /// <param name="context">Current Execution Context</param>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {            
            // Check if we have an operational environment
            if(SystemInstances.Engine.Projects.PrimaryProject == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            
            // Get the monitoring expression string e.g. "PLC_PRG.aArray[0]"
            string variableExpression = Helpers.Configuration.GetStringParameterValue(action, "SReadVariable", true);
            // The output argument is checked before a watch is created, so a misconfigured step
            // fails without touching the controller.
            string variableExpressionReal = Helpers.Arguments.SubstitutePlaceHolders(
                                variableExpression, inputArgs, "SReadVariable");

            // The output name is taken as configured, without placeholder substitution.
            string messageOutname=  Helpers.Configuration.GetStringParameterValue(action, CFG_SREADOUTPUT, true);
            // Check if expected result assignment is available
            if (!outputArgs.Contains(messageOutname))
                throw new TestPreconditionsException(Strings.Error_OutputArgumentNotConfigured);


            // Create the Watch variable object
            IOnlineVarRef watch = null;
            // Unlike write and force, the read step does not run CheckValidAddress on the
            // expression first.
            try
            {
                // Step 3: create a variable
                watch = TestActionBase.CreateWatch(TestActionBase.CheckVariable(variableExpressionReal),
                                                   variableExpressionReal);
                // Step 4: reas variable
                TestActionBase.ReadVariable(watch, DateTime.Now + TimeSpan.FromMilliseconds(TIMEOUT_CHANGED));

                // Return value in appropriate container type
                outputArgs[messageOutname].Value = ConvertToMaxContainer(watch);
            }
            catch (TestFailedException)
            {
                // Test failures from the conversion pass through with their specific message.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are wrapped with the expression and the original message, and
                // keep the inner exception.
                throw new TestFailedException(Strings.Error_FailedToReadVariable01,ex, variableExpressionReal,ex.Message);
            }
            finally
            {
                // The watch is released even when the read times out.
                if (watch != null)
                    watch.Release();
            }
        }

        /// <summary>
        /// Convert the value into the largest result container type and fail on unsuccessful conversions.
        /// </summary>
        /// <param name="ovr">Watch Reference</param>
        /// <returns>Test result</returns>
        private static object ConvertToMaxContainer(IOnlineVarRef ovr)
        {
            // The value is returned as Int64, Double or unchanged, the widest container types the
            // test manager keeps.
            object value = ovr.Value;
            // All integer types except long are widened to Int64. Only a ulong above
            // Int64.MaxValue overflows, for example 2^63.
            if(value is byte || value is sbyte || value is short || value is int || value is ushort || value is uint || value is ulong)
            {
                try
                {
                    // For example, a uint of 4294967295 becomes the long 4294967295.
                    return Convert.ToInt64(ovr.Value);
                }
                catch (OverflowException oex)
                {
                    throw new TestFailedException(
                        string.Format("{0} with value {1} does not fit in TestManager variable (INT64)", ovr.Expression, ovr.Value), oex);
                }
            }
            // Float and decimal are widened to double; decimal may lose precision but fits the
            // range.
            if (value is float || value is decimal)
            {
                try
                {
                    return Convert.ToDouble(ovr.Value);
                }
                catch (OverflowException oex)
                {
                    throw new TestFailedException(
                        string.Format("{0} with value {1} does not fit in TestManager variable (Double)", ovr.Expression, ovr.Value), oex);
                }                
            }
            // Long and double are already the container types and are returned unchanged.
            if (value is long || value is double)
            {
                return ovr.Value;
            }
            // Other types, such as bool or string, are passed through as they are.
            return ovr.Value;
        }

        #endregion

        #region Configuration
        
        /// <summary>
        /// Configuration Entries
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
        {
            Factories.ConfigEntry.CreateDescription("SReadVariable", Strings.Description_CFG_SREADVARIABLE),
            Factories.ConfigEntry.CreateDescription(CFG_SREADOUTPUT, Strings.Description_CFG_SREADOUTPUT),
        };

        /// <summary>
        /// Name of the output argument receiving the value
        /// </summary>
        public const string CFG_SREADOUTPUT = "SReadOutput";


        /// <summary>
        /// Validate integrity of configuration entries
        /// </summary>
        /// <param name="action">test action</param>
        /// <returns>Collection of configuration errors and warnings</returns>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // This assumes the configuration facade implements ITestConfigurationHelper2.
            ITestConfigurationHelper2 cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage message;

            // variable name
            if (!cfgHelper.ValidateStringParameterValue(action,
                "SReadVariable", true, out message))
                messages.Add(message);
            // output name
            if (!cfgHelper.ValidateStringParameterValue(action,
                CFG_SREADOUTPUT, true, out message))
                messages.Add(message);

            // An empty list means the configuration is valid.
            return messages;
        }



        #endregion

    }
    #endregion
}
