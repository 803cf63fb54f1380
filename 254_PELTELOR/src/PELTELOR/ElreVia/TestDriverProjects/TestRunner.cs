/*
 * Test driver for project-related steps that routes every call by action.Command.Verb to the
 * matching static TestAction class. Execute runs the step, GetConfigEntries returns the entry
 * descriptions for a verb, CreateConfigPages builds the editor pages, and ValidateConfiguration
 * checks the settings. The nine verbs reported by Verbs each have a case in every switch, and any
 * other verb makes the switches throw. A new verb therefore needs an entry in LIST_OF_VERBS and a
 * case in each of the four switches.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;

using System;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestDriverProjects.ConfigPages;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverProjects
{
    /// <summary>
    /// One class serves three roles, running, configuring and validating, and all of them share the
    /// same verb dispatch.
    /// </summary>
    [TypeGuid("{53498B88-2CCF-4FFA-B223-453848DA198B}")]
    internal class TestRunner : ITestRunner2, ITestCaseConfigurator, ITestActionConfigurationValidator
    {
        /// <summary>
        /// Returned by Name and also passed into UnknownTestExecutorVerbException, so error reports
        /// name this driver.
        /// </summary>
        public const string DRIVER_NAME = "TestManager.Projects";

        /// <summary>
        /// This order is what Verbs reports; the switches below list the same nine verbs in a
        /// different order.
        /// </summary>
        private readonly string[] LIST_OF_VERBS = new string[] { TestActionExtractProjectArchive.VERB, 
                                                TestActionLoadProject.VERB,
                                                TestActionSaveProject.VERB,
                                                TestActionCloseProject.VERB,
                                                TestActionSetActiveApplication.VERB,
                                                TestActionSetProjectInformation.VERB,
                                                TestActionCreateOfflineBootProject.VERB,
                                                TestActionCleanActiveApplication.VERB,
                                                TestActionCleanAll.VERB
                                               };

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            // Hier wird der eigentliche Testschritt ausgefuehrt
            // Bei den Verben, die vom Projekt-Driver unterstuetzt werden, bekommt man die Konfiguration vom Projekt des Testschritts und
            // dort steht das Verb, bei dem man nun das entsprechende Verb in einer anderen CS-Datei aufrufen kann. Das Verb ist einfach eine
            // Funktion, die in einer CS-Datei implementiert wurde.
            switch (action.Command.Verb)
            {
                case TestActionCleanActiveApplication.VERB:
                    TestActionCleanActiveApplication.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionCleanAll.VERB:
                    TestActionCleanAll.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionCloseProject.VERB:
                    TestActionCloseProject.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionCreateOfflineBootProject.VERB:
                    TestActionCreateOfflineBootProject.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionLoadProject.VERB:
                    TestActionLoadProject.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionExtractProjectArchive.VERB:
                    TestActionExtractProjectArchive.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionSaveProject.VERB:
                    TestActionSaveProject.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionSetActiveApplication.VERB:
                    TestActionSetActiveApplication.Execute(action, inputArgs, outputArgs, context);
                    break;
                case TestActionSetProjectInformation.VERB:
                    TestActionSetProjectInformation.Execute(action, inputArgs, outputArgs, context);
                    break;
                default:
                    // For a verb not in the list, the exception carries the action title, the verb
                    // and the driver name.
                    throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
            }
        }

        /// <summary>
        /// Overload without an execution context; it forwards null, so each TestAction class's
        /// Execute is called with a null context on this path.
        /// </summary>
        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            Execute(action, inputArgs, outputArgs, null);
        }

        public string Name
        {
            get { return DRIVER_NAME; }
        }

        public string Description
        {
            get { return Strings.Description_TestDriver; }
        }

        public string[] Verbs
        {
            get { return LIST_OF_VERBS; }
        }

        /// <summary>
        /// A null or empty verb throws ArgumentException, and a verb this driver does not support
        /// throws NotImplementedException, as the German comment above requires.
        /// </summary>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            // Unterstützt der Driver ein Verb nicht, dann soll hier eine NotImplementedException geworfen werden!!!

            if (String.IsNullOrEmpty(stVerb))
                throw new ArgumentException("stVerb");

            switch (stVerb)
            {
                case TestActionCleanActiveApplication.VERB:
                    return TestActionCleanActiveApplication.ConfigurationEntryDescriptions;
                case TestActionCleanAll.VERB:
                    return TestActionCleanAll.ConfigurationEntryDescriptions;
                case TestActionCloseProject.VERB:
                    return TestActionCloseProject.ConfigurationEntryDescriptions;
                case TestActionCreateOfflineBootProject.VERB:
                    return TestActionCreateOfflineBootProject.ConfigurationEntryDescriptions;
                case TestActionLoadProject.VERB:
                    return TestActionLoadProject.ConfigurationEntryDescriptions;
                case TestActionExtractProjectArchive.VERB:
                    return TestActionExtractProjectArchive.ConfigurationEntryDescriptions;
                case TestActionSaveProject.VERB:
                    return TestActionSaveProject.ConfigurationEntryDescriptions;
                case TestActionSetActiveApplication.VERB:
                    return TestActionSetActiveApplication.ConfigurationEntryDescriptions;
                case TestActionSetProjectInformation.VERB:
                    return TestActionSetProjectInformation.ConfigurationEntryDescriptions;
                default:
                    throw new NotImplementedException("No descriptions");
            }
        }

        /// <summary>
        /// Each page is built around the given action. The two clean verbs return null rather than
        /// an empty array, meaning they have no pages.
        /// </summary>
        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            switch (action.Command.Verb)
            {
                case TestActionCleanActiveApplication.VERB:
                case TestActionCleanAll.VERB:
                    return null;
                case TestActionCloseProject.VERB:
                    return new ITestCaseConfiguratorPage[]{new CloseProjectPage(action)};
                case TestActionCreateOfflineBootProject.VERB:
                    return new ITestCaseConfiguratorPage[] { new CreateOfflineBootProjectPage(action) };
                case TestActionLoadProject.VERB:
                    return new ITestCaseConfiguratorPage[] { new LoadProjectPage(action) };
                case TestActionExtractProjectArchive.VERB:
                    return new ITestCaseConfiguratorPage[] { new ExtractProjectArchivePage(action)};
                case TestActionSaveProject.VERB:
                    return new ITestCaseConfiguratorPage[] { new SaveProjectPage(action)};
                case TestActionSetActiveApplication.VERB:
                    return new ITestCaseConfiguratorPage[] { new SetActiveApplicationPage(action) };
                case TestActionSetProjectInformation.VERB:
                    return new ITestCaseConfiguratorPage[] { new SetProjectInformationPage(action) };
                default:
                    throw new NotImplementedException("No configuration pages implemented yet!");
            }
        }

        /// <summary>
        /// The two clean verbs return null instead of an empty collection, so callers must handle
        /// null as "nothing to report"; unknown verbs throw the same exception as Execute.
        /// </summary>
        public ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            switch (action.Command.Verb)
            {
                case TestActionCleanActiveApplication.VERB:
                case TestActionCleanAll.VERB:
                    return null;
                case TestActionCloseProject.VERB:
                    return TestActionCloseProject.ValidateConfiguration(action);
                case TestActionCreateOfflineBootProject.VERB:
                    return TestActionCreateOfflineBootProject.ValidateConfiguration(action);
                case TestActionLoadProject.VERB:
                    return TestActionLoadProject.ValidateConfiguration(action);
                case TestActionExtractProjectArchive.VERB:
                    return TestActionExtractProjectArchive.ValidateConfiguration(action);
                case TestActionSaveProject.VERB:
                    return TestActionSaveProject.ValidateConfiguration(action);
                case TestActionSetActiveApplication.VERB:
                    return TestActionSetActiveApplication.ValidateConfiguration(action);
                case TestActionSetProjectInformation.VERB:
                    return TestActionSetProjectInformation.ValidateConfiguration(action);
                default:
                    throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
            }
        }
    }
}
