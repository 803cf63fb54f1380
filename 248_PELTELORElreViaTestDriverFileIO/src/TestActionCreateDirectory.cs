/*
 * Implements the CreateDirectory verb: it reads the required directory setting, refuses a path
 * already taken by a file, and creates the directory through LongPathDirectory.
 */
using System;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
    internal static class TestActionCreateDirectory
    {
        public const string VERB = "CreateDirectory";

        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription(TestActionBase.CFG_DIRECTORY, Strings.Description_CFG_DIRECTORY),
        };

        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string directory = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionBase.CFG_DIRECTORY, true, inputArgs);

            // Check if directory already exits as a file
            if(System.IO.File.Exists(directory))
            {
                throw new TestFailedException(Strings.Error_AFileAlreadyExistsAtTheLocationForTheNewDirectory + directory);
            }

            // Create directory (if not exists)
            try
            {
                LongPathDirectory.CreateDirectory(directory, true, false);
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with the directory and the inner message, keeping
                // the original exception as the inner exception.
                throw new TestFailedException(string.Format(Strings.Error_FailedToCreateDirectory01, directory, ex.Message), ex);
            }
		}
    }
}
