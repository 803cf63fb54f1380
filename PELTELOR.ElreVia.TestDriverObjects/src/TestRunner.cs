// Written for this build: the runner of the object driver 'TestManager.Objects' (not shipped with 252; its actions and
// pages are). The test manager finds it by type guid; it hands each verb to its action's Execute, gives the test case
// editor the action's page and checks a step's settings with the action's own rules, as the other drivers' runners do.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestDriverObjects.ConfigPages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    [TypeGuid("{7B3E5A2C-94D1-4E6F-8C0A-1D2F3B4C5E6A}")]
    public class TestRunner : ITestRunner2, ITestCaseConfigurator, ITestActionConfigurationValidator
    {
        /// <summary>The driver name the actions name (e.g. in AddNewObject's factory lookup).</summary>
        public const string DRIVER_NAME = "TestManager.Objects";

        static readonly string[] s_verbs =
        {
            TestActionAddNewObject.VERB, TestActionImportObject.VERB, TestActionReplaceObject.VERB,
            TestActionSelectObjects.VERB, TestActionCopyObjects.VERB, TestActionMoveObjects.VERB, TestActionRenameObject.VERB,
            TestActionCopySelectedObjects.VERB, TestActionCutSelectedObjects.VERB, TestActionPasteSelectedObjects.VERB,
            TestActionDeleteSelectedObjects.VERB,
            TestActionChangeImplementation.VERB, TestActionChangeDeclaration.VERB, TestActionChangeTask.VERB,
        };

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
            get { return (string[])s_verbs.Clone(); }
        }

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
        {
            Execute(action, inputArgs, outputArgs, null);
        }

        public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
        {
            switch (action.Command.Verb)
            {
                case TestActionAddNewObject.VERB: TestActionAddNewObject.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionImportObject.VERB: TestActionImportObject.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionReplaceObject.VERB: TestActionReplaceObject.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionSelectObjects.VERB: TestActionSelectObjects.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionCopyObjects.VERB: TestActionCopyObjects.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionMoveObjects.VERB: TestActionMoveObjects.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionRenameObject.VERB: TestActionRenameObject.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionCopySelectedObjects.VERB: TestActionCopySelectedObjects.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionCutSelectedObjects.VERB: TestActionCutSelectedObjects.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionPasteSelectedObjects.VERB: TestActionPasteSelectedObjects.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionDeleteSelectedObjects.VERB: TestActionDeleteSelectedObjects.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionChangeImplementation.VERB: TestActionChangeImplementation.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionChangeDeclaration.VERB: TestActionChangeDeclaration.Execute(action, inputArgs, outputArgs, context); break;
                case TestActionChangeTask.VERB: TestActionChangeTask.Execute(action, inputArgs, outputArgs, context); break;
                default:
                    throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
            }
        }

        /// <summary>The clipboard verbs on the selection have no settings (no descriptions).</summary>
        public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
        {
            if (string.IsNullOrEmpty(stVerb))
                throw new ArgumentException("stVerb");
            switch (stVerb)
            {
                case TestActionAddNewObject.VERB: return TestActionAddNewObject.ConfigurationEntryDescriptions;
                case TestActionImportObject.VERB: return TestActionImportObject.ConfigurationEntryDescriptions;
                case TestActionReplaceObject.VERB: return TestActionReplaceObject.ConfigurationEntryDescriptions;
                case TestActionSelectObjects.VERB: return TestActionSelectObjects.ConfigurationEntryDescriptions;
                case TestActionCopyObjects.VERB: return TestActionCopyObjects.ConfigurationEntryDescriptions;
                case TestActionMoveObjects.VERB: return TestActionMoveObjects.ConfigurationEntryDescriptions;
                case TestActionRenameObject.VERB: return TestActionRenameObject.ConfigurationEntryDescriptions;
                case TestActionCopySelectedObjects.VERB: return TestActionCopySelectedObjects.ConfigurationEntryDescriptions ?? new ITestConfigurationEntryDescription[0];
                case TestActionCutSelectedObjects.VERB: return TestActionCutSelectedObjects.ConfigurationEntryDescriptions ?? new ITestConfigurationEntryDescription[0];
                case TestActionPasteSelectedObjects.VERB: return TestActionPasteSelectedObjects.ConfigurationEntryDescriptions;
                case TestActionDeleteSelectedObjects.VERB: return TestActionDeleteSelectedObjects.ConfigurationEntryDescriptions ?? new ITestConfigurationEntryDescription[0];
                case TestActionChangeImplementation.VERB: return TestActionChangeImplementation.ConfigurationEntryDescriptions;
                case TestActionChangeDeclaration.VERB: return TestActionChangeDeclaration.ConfigurationEntryDescriptions;
                case TestActionChangeTask.VERB: return TestActionChangeTask.ConfigurationEntryDescriptions;
                default:
                    throw new NotImplementedException("No descriptions");
            }
        }

        public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
        {
            switch (action.Command.Verb)
            {
                case TestActionAddNewObject.VERB: return new ITestCaseConfiguratorPage[] { new AddNewObjectPage(action) };
                case TestActionImportObject.VERB: return new ITestCaseConfiguratorPage[] { new ImportObjectPage(action) };
                case TestActionReplaceObject.VERB: return new ITestCaseConfiguratorPage[] { new ReplaceObjectPage(action) };
                case TestActionSelectObjects.VERB: return new ITestCaseConfiguratorPage[] { new SelectObjectsPage(action) };
                case TestActionCopyObjects.VERB: return new ITestCaseConfiguratorPage[] { new CopyObjectsPage(action, Strings.Action_CopyObjects_ObjectsLabel) };
                case TestActionMoveObjects.VERB: return new ITestCaseConfiguratorPage[] { new MoveObjectsPage(action, Strings.Action_MoveObjects_ObjectsLabel) };
                case TestActionRenameObject.VERB: return new ITestCaseConfiguratorPage[] { new RenameObjectPage(action) };
                case TestActionPasteSelectedObjects.VERB: return new ITestCaseConfiguratorPage[] { new PasteSelectedObjectsPage(action) };
                case TestActionChangeImplementation.VERB:
                    return new ITestCaseConfiguratorPage[] { new ChangePOUPage(action, Strings.Action_ChangePOU_Label_Object, Strings.Action_ChangeImplementation_Label_Editor, ObjectValidators.IsPOUObject) };
                case TestActionChangeDeclaration.VERB:
                    return new ITestCaseConfiguratorPage[] { new ChangePOUPage(action, Strings.Action_ChangePOU_Label_Object, Strings.Action_ChangeDeclaration_Label_Editor, ObjectValidators.IsPOUObject) };
                case TestActionChangeTask.VERB: return new ITestCaseConfiguratorPage[] { new PELTELOR.ElreVia.TestDriverObjects.ConfigPages.ChangeTaskPage(action) };
                default:
                    // The clipboard verbs on the selection have no settings, so no page.
                    return new ITestCaseConfiguratorPage[0];
            }
        }

        public ICollection<IMessage> ValidateConfiguration(ITestAction action)
        {
            switch (action.Command.Verb)
            {
                case TestActionAddNewObject.VERB: return TestActionAddNewObject.ValidateConfiguration(action);
                case TestActionImportObject.VERB: return TestActionImportObject.ValidateConfiguration(action);
                case TestActionReplaceObject.VERB: return TestActionReplaceObject.ValidateConfiguration(action);
                case TestActionSelectObjects.VERB: return TestActionSelectObjects.ValidateConfiguration(action);
                case TestActionCopyObjects.VERB: return TestActionCopyObjects.ValidateConfiguration(action);
                case TestActionMoveObjects.VERB: return TestActionMoveObjects.ValidateConfiguration(action);
                case TestActionRenameObject.VERB: return TestActionRenameObject.ValidateConfiguration(action);
                case TestActionPasteSelectedObjects.VERB: return TestActionPasteSelectedObjects.ValidateConfiguration(action);
                case TestActionChangeImplementation.VERB: return TestActionChangeImplementation.ValidateConfiguration(action);
                case TestActionChangeDeclaration.VERB: return TestActionChangeDeclaration.ValidateConfiguration(action);
                case TestActionChangeTask.VERB: return TestActionChangeTask.ValidateConfiguration(action);
                case TestActionCopySelectedObjects.VERB:
                case TestActionCutSelectedObjects.VERB:
                case TestActionDeleteSelectedObjects.VERB:
                    return null;
                default:
                    throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, Name);
            }
        }
    }
}
