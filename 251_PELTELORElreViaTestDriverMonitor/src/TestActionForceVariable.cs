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
    #region Test Action ForceVariable
    
    /// <summary>
    /// TestAction for the verb "ForceVariable"
    /// </summary>
    internal static class TestActionForceVariable
    {
        /// <summary>
        /// Verb
        /// </summary>
        public const string VERB = "ForceVariable";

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
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

            // get the address
            string addressExpression = Helpers.Configuration.GetStringParameterValue(action, CFG_FORCEVARIABLE, true);
            // The address is substituted before the mode is read, so both the address and the mode
            // may come from input arguments.
            string addressExpressionReal = Helpers.Arguments.SubstitutePlaceHolders(
                                addressExpression, inputArgs, CFG_FORCEVARIABLE);

            // get Operation mode
            addressExpression = Helpers.Configuration.GetStringParameterValue(action, CFG_FORCEMODE, true);
            // The mode is compared case-sensitively against the lower-case MODE_ constants, so
            // "Force" falls through to the default branch and fails.
            string forceMode = Helpers.Arguments.SubstitutePlaceHolders(addressExpression, inputArgs, CFG_FORCEMODE);

            // The force value is read only in force mode. Unforce modes never require the
            // ForceValue entry, and releasedValue stays empty for them.
            string releasedValue;
            // if force mode is force, then we must get a force value too
            if (forceMode == MODE_FORCE)
            {
                addressExpression = Helpers.Configuration.GetStringParameterValue(action, CFG_FORCEVALUE, true);
                releasedValue = Helpers.Arguments.SubstitutePlaceHolders(addressExpression, inputArgs, CFG_FORCEVALUE);
            }
            else
            {
                releasedValue = string.Empty;
            }

            // other native data types must be converted
            IConverterFromIEC converter = TestActionBase.GetConverterFromIEC();

            // Create the Watch variable object
            IOnlineVarRef watch = null;
            // An unknown mode is only rejected inside the switch, after the address and variable
            // checks have already run.
            try
            {
                // Step 1: check if there is a syntax error in the address
                Helpers.MonitoringUtilities.CheckValidAddress(addressExpressionReal);

                // Step 2: Check if there is a variable that matches the expression
                IVarRef variableReference = TestActionBase.CheckVariable(addressExpressionReal);

                // Only forcing carries a value to check against the variable type; both unforce
                // modes skip this check.
                if (forceMode == MODE_FORCE)
                {
                    // Step 3: check if the value will fit the variable type
                    Helpers.MonitoringUtilities.CheckValidValue(variableReference, releasedValue, variableReference.ApplicationGuid);
                }

                // Step 4: create a Watch variable
                watch = TestActionBase.CreateWatch(variableReference, addressExpressionReal);

                // get the application to force the variable
                IOnlineApplication app = SystemInstances.OnlineMgr.GetApplication(variableReference.ApplicationGuid);
                // All three modes go through ForceVariables. The mode is expressed only by what
                // PreparedValue holds when the call is made.
                switch (forceMode)
                {
                    case MODE_FORCE:
                        // Any failure in this branch, including the explicit check below, is
                        // rethrown as a TestFailedException carrying only the message text.
                        try
                        {
                            // Now try to convert the value string into an object
                            object value;
                            try
                            {
                                TypeClass type;
                                // As in WriteVariable, text that does not convert as a literal is
                                // passed on as a raw string.
                                converter.GetLiteralValue(releasedValue, out value, out type);
                            }
                            catch
                            {
                                // The raw string is used when the conversion fails; the value fit
                                // was already checked in step 3.
                                value = releasedValue;
                            }
                            // set the variable value to the value that we found in the expression
                            watch.PreparedValue = value;

                            // write the variable
                            app.ForceVariables(new IOnlineVarRef[] { watch });

                            // check if operation was successful
                            if (watch.PreparedValue != null)
                                throw new TestFailedException(Strings.Error_ForceFailedFor +
                                    watch.Expression.ToString());
                        }
                        catch (Exception ex)
                        {
                            // This also wraps the TestFailedException thrown just above; only its
                            // message text survives.
                            throw new TestFailedException(ex.Message);
                        }
                        // The prepared value still being set after ForceVariables is taken as a
                        // sign that the force was not applied.
                        break;
                    case MODE_UNFORCE:
                        // Unforce releases the force without writing a value, so the variable
                        // keeps whatever it currently holds.
                        watch.PreparedValue = PreparedValues.Unforce;

                        // write the variable
                        app.ForceVariables(new IOnlineVarRef[] { watch });
                        break;
                    case MODE_UNFORCEANDRESTORE:
                        // This mode releases the force and asks the controller to restore the
                        // value from before forcing.
                        watch.PreparedValue = PreparedValues.UnforceAndRestore;

                        // write the variable
                        app.ForceVariables(new IOnlineVarRef[] { watch });
                        break;
                    default:
                        // Reached for any mode string other than the three constants, including an
                        // empty string.
                        throw new TestFailedException(Strings.Error_TheValue0IsNoValidSettingForForceMode, forceMode);
                }
            }
            finally
            {
                // The watch is released even when the mode is invalid or the force fails.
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
            Factories.ConfigEntry.CreateDescription(CFG_FORCEVARIABLE,
                    Strings.Description_CFG_FORCEVARIABLE),
            Factories.ConfigEntry.CreateDescription(CFG_FORCEVALUE,
                    Strings.Description_CFG_FORCEVALUE),
            Factories.ConfigEntry.CreateDescription(CFG_FORCEMODE,
                    Strings.Description_CFG_FORCEMODE),
        };

        /// <summary>
        /// Variable to force
        /// </summary>
        public const string CFG_FORCEVARIABLE = "ForceVariable";
        /// <summary>
        /// Value to force
        /// </summary>
        public const string CFG_FORCEVALUE = "ForceValue";

        /// <summary>
        /// Force mode
        /// </summary>
        public const string CFG_FORCEMODE = "ForceMode";
        /// <summary>
        /// Force a variable
        /// </summary>
        public const string MODE_FORCE = "force";
        /// <summary>
        /// Unforce the variable
        /// </summary>
        public const string MODE_UNFORCE = "unforce";
        /// <summary>
        /// Unforce the variable and restore the old value
        /// </summary>
        public const string MODE_UNFORCEANDRESTORE = "unforceandrestore";

        /// <summary>
        /// Validate integrity of configuration entries
        /// </summary>
        /// <param name="action">test action</param>
        /// <returns>Collection of configuratio errors and warnings</returns>
        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            // As in the other actions, this assumes the configuration facade implements
            // ITestConfigurationHelper2.
            ITestConfigurationHelper2 cfgHelper = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage message;

            // variable name
            if (!cfgHelper.ValidateStringParameterValue(action,
                CFG_FORCEVARIABLE, true, out message))
                messages.Add(message);

            // force mode
            string mode;
            // The mode value is checked only when the entry itself is valid. An invalid entry
            // reports the helper's own message instead.
            if (cfgHelper.ValidateStringParameterValue(action, CFG_FORCEMODE, true, out mode, out message))
            {
                // The same case-sensitive check that Execute applies, so a step that passes
                // validation also passes the mode switch.
                if (mode != MODE_FORCE && mode != MODE_UNFORCE && mode != MODE_UNFORCEANDRESTORE)
                    messages.Add(Helpers.MessageFactory.CreateConfigurationMessage(Severity.Error, 
                        string.Format(Strings.Error_TheValue0IsNoValidSettingForForceMode, mode), CFG_FORCEMODE, mode));
            }
            else
                messages.Add(message);

            // The ForceValue entry is required only in force mode.
            if (mode == MODE_FORCE)
            {
                if (!cfgHelper.ValidateStringParameterValue(action,
                      CFG_FORCEVALUE, true, out message))
                    messages.Add(message);
            }

            // An empty list means the configuration is valid.
            return messages;
        }

        #endregion

    }
    #endregion
}
