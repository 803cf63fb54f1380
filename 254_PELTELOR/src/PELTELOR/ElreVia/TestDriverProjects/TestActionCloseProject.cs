/*
 * Closes the primary project if one is loaded. When none is loaded, the optional "FailNoProject"
 * entry decides the outcome: a precondition failure, or a silent success. Any exception thrown
 * while closing is wrapped in a test failure that carries its message. ValidateConfiguration
 * checks only that this one optional entry, if present, holds a valid bool.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    internal static class TestActionCloseProject
    {
        public const string CFG_FAIL_IF_NO_PRIMARY_PROJECT = "FailNoProject";

        /// <summary>
        /// The entry's default is false.ToString(), that is "False", so by default a missing
        /// project is not an error.
        /// </summary>
        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new ITestConfigurationEntryDescription[] {
            Factories.ConfigEntry.CreateDescription(CFG_FAIL_IF_NO_PRIMARY_PROJECT, Strings.Description_CFG_FAIL_IF_NO_PRIMARY_PROJECT, false.ToString())
            };
        public const string VERB = "CloseProject";

        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;

            if (project == null)
            {
                var dataAccessArgs = Helpers.CreateTestDataAccess(action);
                // The configuration is read only in this branch. When a project is loaded, the
                // flag's value has no effect.
                if (dataAccessArgs.ReadBool(CFG_FAIL_IF_NO_PRIMARY_PROJECT, false))
                    throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);
                return; //no project, no closing necessary
            }

            try
            {
                project.Close();
            }
            catch (Exception ex)
            {
                throw new TestFailedException(string.Format(Strings.Error_CloseProject_Pattern, ex.Message), ex);
            }
        }

        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            ITestConfigurationHelper2 configurationHelper = Helpers.Configuration as ITestConfigurationHelper2;
            List<IMessage> list = new List<IMessage>();
            IConfigurationMessage message;

            // The entry is optional, so an absent value passes. Only a value present but not a
            // valid bool adds a message.
            if (!(configurationHelper.ValidateOptionalBoolParameterValue(action, CFG_FAIL_IF_NO_PRIMARY_PROJECT, out message)))
                list.Add(message);

            return list;
        }

    }
}
