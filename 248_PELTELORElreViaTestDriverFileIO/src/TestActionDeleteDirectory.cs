/*
 * Implements the DeleteDirectory verb, which removes the configured directory through
 * LongPathDirectory.DeleteStubbornly and turns any exception into a TestFailedException naming the
 * directory.
 */
using System;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
    internal static class TestActionDeleteDirectory
    {
        public const string VERB = "DeleteDirectory";

        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription(TestActionBase.CFG_DIRECTORY, Strings.Description_CFG_DIRECTORY),
        };

        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string directory = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionBase.CFG_DIRECTORY, true, inputArgs);

            // Delete directory
            try
            {
				// Delete including all subdirectories and all files within them
				LongPathDirectory.DeleteStubbornly(directory, true, true, true, false, 10);
            }
            catch (Exception ex)
            {
                // ex is kept as the inner exception, and its message is also formatted into the
                // failure text.
                throw new TestFailedException(string.Format(Strings.Error_FailedToDeleteDirectory01, directory, ex.Message), ex);
            }
        }
    }
}
