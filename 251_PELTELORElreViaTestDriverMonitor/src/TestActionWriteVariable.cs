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
    #region Test Action WriteVariable
    
    /// <summary>
    /// TestAction for the verb "WriteVariable" verb
    /// </summary>
    internal static class TestActionWriteVariable
    {

        /// <summary>
        /// WriteVariable verb
        /// </summary>
        public const string VERB = "WriteVariable";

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

            // The same string is taken twice: once for the variable address and once, below, for
            // the value to write. Both are required entries, so a missing one fails before
            // anything touches the controller.
            string variableExpression = Helpers.Configuration.GetStringParameterValue(action, CFG_WRITEVARIABLE, true);
            // Placeholders are replaced with input arguments here, so the address checked and
            // written below is the substituted one, not the raw configuration text.
            string variableExpressionReal = Helpers.Arguments.SubstitutePlaceHolders(
                                variableExpression, inputArgs, CFG_WRITEVARIABLE);
            // The local is reused for the raw value text; only the substituted result in
            // valueExpressionReal is used afterwards.
            variableExpression = Helpers.Configuration.GetStringParameterValue(action, CFG_WRITEVALUE, true);
            string valueExpressionReal = Helpers.Arguments.SubstitutePlaceHolders(
                                variableExpression, inputArgs, CFG_WRITEVALUE);


            // other native data types must be converted
            IConverterFromIEC converter = TestActionBase.GetConverterFromIEC();

            // Create the Watch variable object
            IOnlineVarRef watch = null;
            // The checks run in order: address syntax, then variable lookup, then value fit. A
            // later step relies on the earlier ones, because CheckValidValue needs the resolved
            // variable and its application.
            try
            {
                // Step 1: check if there is a syntax error in the address
                Helpers.MonitoringUtilities.CheckValidAddress(variableExpressionReal);

                // Step 2: Check if there is a variable that matches the expression
                IVarRef variableReference = TestActionBase.CheckVariable(variableExpressionReal);

                // Step 3: check if the value will fit the variable type
                Helpers.MonitoringUtilities.CheckValidValue(variableReference, valueExpressionReal, variableReference.ApplicationGuid);

                // Step 4: create a Watch variable
                watch = TestActionBase.CreateWatch(variableReference, variableExpressionReal);

                // Now try to convert the value string into an object
                object value;
                // Text that is not a valid literal for the converter is passed on unchanged as a
                // string. The online layer then gets the raw text instead of a typed value.
                try
                {
                    TypeClass type;
                    converter.GetLiteralValue(valueExpressionReal, out value, out type);
                }
                catch
                {
                    // Any failure of the converter is swallowed on purpose. CheckValidValue above
                    // has already accepted the text for this variable type.
                    value = valueExpressionReal;
                }
                
                // set the variable value to the value that we found in the expression
                watch.PreparedValue = value;

                // write the variable
                SystemInstances.OnlineMgr.GetApplication(variableReference.ApplicationGuid).WriteVariables(new IOnlineVarRef[] { watch });
            }
            catch (TestFailedException)
            {
                // Failures already reported as test failures pass through unchanged, so their
                // message is not wrapped a second time.
                throw;
            }
            catch (Exception ex)
            {
                // Every other exception becomes a test failure that keeps only the message, so the
                // test run records a failed step rather than an error.
                throw new TestFailedException(ex.Message);
            }
            finally
            {
                // The watch is released on every path, including failed checks after it was
                // created, so it never stays registered after the step.
                if (watch != null)
                    watch.Release();
            }
        }

        #endregion

        #region Configuration
        
        /// <summary>
        /// Configuration Entries
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[]
        {
            Factories.ConfigEntry.CreateDescription(CFG_WRITEVARIABLE, Strings.Description_CFG_WRITEVARIABLE),
            Factories.ConfigEntry.CreateDescription(CFG_WRITEVALUE, Strings.Description_CFG_WRITEVALUE),
        };

        /// <summary>
        /// Variable to write
        /// </summary>
        public const string CFG_WRITEVARIABLE = "WriteVariable";
        /// <summary>
        /// Write value
        /// </summary>
        public const string CFG_WRITEVALUE = "WriteValue";

        /// <summary>
        /// Validate integrity of configuration entries
        /// </summary>
        /// <param name="action">test action</param>
        /// <returns>Collection of configuratio errors and warnings</returns>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // This cast assumes the configuration facade also implements
            // ITestConfigurationHelper2; otherwise the calls below would hit a null.
            ITestConfigurationHelper2 cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage message;

            // variable name
            if (!cfgHelper.ValidateStringParameterValue(action,
                CFG_WRITEVARIABLE, true, out message))
                messages.Add(message);

            // value
            if (!cfgHelper.ValidateStringParameterValue(action,
                CFG_WRITEVALUE, true, out message))
                messages.Add(message);

            // An empty list means the configuration is valid.
            return messages;
        }



        #endregion

    }
    #endregion
}
