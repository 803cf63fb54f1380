/*
 * Implements the ClearDirectory verb, which empties the configured directory through
 * LongPathDirectory.DeleteStubbornly. Any failure is reported as a TestFailedException that names
 * the directory and the inner message.
 */
using System;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
    internal static class TestActionClearDirectory
    {
        public const string VERB = "ClearDirectory";

        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription(TestActionBase.CFG_DIRECTORY, Strings.Description_CFG_DIRECTORY),
        };

        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string directory = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionBase.CFG_DIRECTORY, true, inputArgs);

            // Delete directory's content
            try
            {
				// Stubbornly delete all subdirectories and all files within them
				LongPathDirectory.DeleteStubbornly(directory, true, true, false, true, 10);
            }
            catch (Exception ex)
            {
                throw new TestFailedException(string.Format(Strings.Error_FailedToClearDirectory01, directory, ex.Message), ex);
            }
        }
    }
}
