using System;
using System.Text;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.UserManagement;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    /// <summary>
    /// ReplaceObject
    /// </summary>
    static class TestActionReplaceObject
    {
        #region Execution

        /// <summary>
        /// ReplaceObject
        /// </summary>
        public const string VERB = "ReplaceObject";

        /// <summary>
        /// Configuration's value with importable file location.
        /// </summary>
        public const string CFG_SOURCE_FILE = "SourceFileName";

        /// <summary>
        /// Configuration's value with importable object data (optional).
        /// </summary>
        public const string CFG_OBJECT_DATA = "ObjectData";

        /// <summary>
        /// Configuration's value to indicate to import object data from configuration.
        /// </summary>
        public const string CFG_USE_DATA_FROM_CONFIG = "DataFromConfiguration";

        /// <summary>
        /// Executes replace action
        /// </summary>
        /// <param name="action"><see cref="ITestAction"/> to execute.</param>
        /// <param name="inputArgs">Arguments passed to the action.</param>
        /// <param name="outputArgs">Results of the action.</param>
        /// <param name="context">Additional runtime context (temp file handling,...).</param>
        /// <exception cref="TestPreconditionsException">Testing not possible.</exception>
        /// <exception cref="TestFailedException">Test action failed execution.</exception>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            #region Project
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
            }
            #endregion
            #region Target Object
            // The target path is resolved only for its side effects, such as a failure on an
            // unknown path; the node it returns is not kept.
            string stObjectPath = Helpers.Configuration.GetOptionalStringParameterValue(action, "ObjectPath", inputArgs);
            if (!string.IsNullOrEmpty(stObjectPath))
            {
                Helpers.Execution.FindSVNodeByPath(project.Handle, stObjectPath); // in path
            }
            else
            {
                Helpers.Execution.FindSVNodeByPath(project.Handle, null); // in root
            }
            #endregion
            #region Source Objectdata 
            // The source file name is required, so an unset value ends the action here, before the
            // replace step is reached.
            string stSourceFilename = Helpers.Configuration.GetStringParameterValue(action, CFG_SOURCE_FILE, true, inputArgs);
            #endregion

            // Once the parameters resolve, this block always throws, so every run past this point
            // ends in a test failure.
            try
            {
                // old xml import is not supported by now
                throw new NotImplementedException(Strings.Error_ImportFromFileNotImplemened);
            }
            catch (TestFailedException)
            {
                // TestFailedException passes through unchanged; every other exception type is
                // wrapped below.
                throw;
            }
            catch (Exception ex)
            {
                // The not-implemented exception lands here and is reported through the generic
                // failure pattern with its message.
                throw new TestFailedException(string.Format(Strings.Error_TestFailed_Pattern, ex.Message), ex);
            }
        }
        #endregion

        #region Configuration
        /// <summary>
        /// Validates the configuration of a test action.
        /// </summary>
        /// <param name="action"><see cref="ITestAction"/> to validate.</param>
        /// <returns>The messages. If there are no error-messages, the configuration is valid.</returns>
        public static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 configHelper2 = Helpers.Configuration as ITestConfigurationHelper2;

            List<IMessage> messages = new List<IMessage>();
            IConfigurationMessage oMessage;
            // ObjectPath is validated as optional, matching the root fallback in Execute.
            if (!configHelper2.ValidateStringParameterValue(action, "ObjectPath", false, out oMessage))
                messages.Add(oMessage);
            // Only ObjectPath and SourceFileName are validated; CFG_OBJECT_DATA and
            // CFG_USE_DATA_FROM_CONFIG are neither checked here nor listed in the descriptions.
            if (!configHelper2.ValidateStringParameterValue(action, CFG_SOURCE_FILE, true, out oMessage))
                messages.Add(oMessage);
            return messages;
        }

        /// <summary>
        /// Descriptions of the configuration entries of a test action.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions =  
            new ITestConfigurationEntryDescription[] { 
					new TestConfigurationEntryDescription("ObjectPath", Strings.Description_CFG_OBJECT_PATH),
					new TestConfigurationEntryDescription("SourceFileName", Strings.Description_CFG_SOURCE_FILE),
                };
        #endregion

        #region Data in configuration

        /// <summary>
        /// Encoding of object data in configuration
        /// </summary>
        public static readonly Encoding DataInConfigurationEncoding = Encoding.UTF8;
        #endregion
    }
}
