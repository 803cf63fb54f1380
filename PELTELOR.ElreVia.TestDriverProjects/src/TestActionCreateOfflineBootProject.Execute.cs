// The part's own code that was not shipped with it: the run of CreateOfflineBootProject (its entries, pages and
// validation are in the part). Written for this build with what the run's strings and entries tell.
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    internal static partial class TestActionCreateOfflineBootProject
    {
        /// <summary>
        /// Finds the one application with the full name in the primary project, generates its code and writes
        /// its boot project to the file, through the host's batch command "online createbootapplication".
        /// </summary>
        public static void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            string fullAppName;
            string fileName;
            ValidateParameters(action, inputArgs, out fullAppName, out fileName);

            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                throw new TestPreconditionsException(Strings.Error_NoPrimaryProject);

            Guid[] apps = Helpers.Execution.GetObjectsByNamePath(project.Handle, fullAppName, typeof(IApplicationObject));
            if (apps == null || apps.Length == 0)
                throw new TestFailedException(string.Format(Strings.Error_ApplicationNotFound_Pattern, fullAppName));
            if (apps.Length > 1)
                throw new TestFailedException(string.Format(Strings.Error_AmbiguousApplication, fullAppName));

            ILanguageModelManager25 languageModel = APEnvironment.LanguageModelMgr as ILanguageModelManager25;
            if (languageModel == null || !languageModel.GenerateCode(apps[0], false, false))
                throw new TestFailedException(string.Format(Strings.Error_FailedToGenerateCodeForApplication0, fullAppName));

            ICommand command = APEnvironment.Engine.CommandManager.GetBatchCommand("online", "createbootapplication");
            if (command == null)
                throw new TestFailedException(Strings.Error_NotSupported);
            project.ActiveApplication = apps[0];
            command.ExecuteBatch(fileName);
        }
    }
}
