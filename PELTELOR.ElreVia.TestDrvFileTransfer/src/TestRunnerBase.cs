// Missing code of part 262 (not shipped), written for this build with only the members its callers use. The type
// guid of the shipped runner is not known; this one is new.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.APTestDriverActivator;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    /// <summary>
    /// The runner of the test driver "ElreVia.FileTransfer" that the test manager finds: it hands each verb to the
    /// class that carries it out. The verbs are offered and run only while the test driver activator is active.
    /// </summary>
    [TypeGuid("{6E0B2C41-7D3A-4F58-9B1E-2C5A8D4F7E13}")]
    internal class TestRunnerBase : ITestRunner2
    {
        private static readonly string[] s_verbs = new string[]
        {
            Helper.VERB_UPLOADFILE, Helper.VERB_DOWNLOADFILE, Helper.VERB_CREATEFOLDER, Helper.VERB_REMOVEFOLDER,
            Helper.VERB_REMOVEFILE, Helper.VERB_READDIRECTORY, Helper.VERB_DOWNLOADDIR, Helper.VERB_UPLOADDIR
        };

        public string Name
        {
            get { return Helper.TESTDRIVER_NAME; }
        }

        public string Description
        {
            get { return "Provides verbs for file transfer"; }
        }

        public string[] Verbs
        {
            get { return APActivator.Singleton.CheckForActiveActivator() ? (string[])s_verbs.Clone() : new string[0]; }
        }

        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            return new ITestConfigurationEntryDescription[0];
        }

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            Execute(action, inputArgs, outputArgs, null);
        }

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            if (!APActivator.Singleton.CheckForActiveActivator())
                throw new TestPreconditionsException(APActivator.ACTIVATOR_UNAVAILABLE);

            switch (action.Command.Verb)
            {
                case Helper.VERB_UPLOADFILE:
                    TestRunnerUpDownloadFile.ExecuteUploadFile(action, inputArgs);
                    break;
                case Helper.VERB_DOWNLOADFILE:
                    TestRunnerUpDownloadFile.ExecuteDownloadFile(action, inputArgs);
                    break;
                case Helper.VERB_CREATEFOLDER:
                    TestRunnerAddRemoveItem.ExecuteCreateFolder(action, inputArgs);
                    break;
                case Helper.VERB_REMOVEFOLDER:
                    TestRunnerAddRemoveItem.ExecuteRemoveFolder(action, inputArgs);
                    break;
                case Helper.VERB_REMOVEFILE:
                    TestRunnerAddRemoveItem.ExecuteRemoveFile(action, inputArgs);
                    break;
                case Helper.VERB_READDIRECTORY:
                    new TestRunnerReadDirectory().ExecuteReadDirectory(action, inputArgs);
                    break;
                case Helper.VERB_DOWNLOADDIR:
                    TestRunnerUpDownloadDirectory.ExecuteDownloadDirectory(action, inputArgs, context);
                    break;
                case Helper.VERB_UPLOADDIR:
                    TestRunnerUpDownloadDirectory.ExecuteUploadDirectory(action, inputArgs, context);
                    break;
                default:
                    throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
            }
        }
    }
}
