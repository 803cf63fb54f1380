/*
 * Implements the DeleteFile verb: it joins the required Directory and File settings into one path
 * and deletes that file if it exists. ValidateConfiguration checks the same two settings, and
 * Execute turns any failure while combining or deleting into a TestFailedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
    internal static class TestActionDeleteFile
    {
        public const string VERB = "DeleteFile";

        public static readonly ITestConfigurationEntryDescription[] ConfigurationEntryDescriptions = new[]
        {
            APEnvironment.TestConfigurationFactory.CreateDescription(TestActionBase.CFG_DIRECTORY, Strings.Description_CFG_DIRECTORY),
            APEnvironment.TestConfigurationFactory.CreateDescription(TestActionBase.CFG_FILE, Strings.Description_CFG_FILE),
		};

        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string directory = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionBase.CFG_DIRECTORY, true, inputArgs);
            string file = APEnvironment.TestConfigurationHelper.GetStringParameterValue(action, TestActionBase.CFG_FILE, true, inputArgs);

			// Combine directory and filename to path
			string path;
            try
            {
                // Path.Combine appends file to directory with a separator, so "C:\tmp" and "a.txt"
                // give "C:\tmp\a.txt"; if file is itself rooted, such as "D:\x.txt", the directory
                // is dropped and the result is "D:\x.txt".
                path = Path.Combine(directory, file);
            }
            catch(Exception ex)
            {
                throw new TestFailedException(string.Format(Strings.Error_FailedToCombineDirectory0AndFilename1ToPath2, directory, file, ex.Message), ex);
            }

            // Delete file
            try
            {
				// A missing file is not an error, and the action then succeeds without doing
				// anything. File.Exists is also false for a directory, so a directory at the path
				// is left alone.
				if (File.Exists(path))
				{
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                throw new TestFailedException(string.Format(Strings.Error_FailedToDeleteFile01, path, ex.Message), ex);
            }
        }

        internal static ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            List<IMessage> lstMsg = new List<IMessage>();

            IConfigurationMessage message;
            // Both settings are checked as required, and both checks always run, so the list can
            // hold zero, one or two messages.
            if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, TestActionBase.CFG_DIRECTORY, true, out message))
                lstMsg.Add(message);
            if (!APEnvironment.TestConfigurationHelper.ValidateStringParameterValue(action, TestActionBase.CFG_FILE, true, out message))
                lstMsg.Add(message);

            return lstMsg;
        }
    }
}
