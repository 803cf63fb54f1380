/*
 * Serves as the entry point of the file I/O test driver. It maps each verb string to the static
 * class that implements it and forwards execution, validation, configuration descriptions and
 * editor pages to that class. All four dispatchers switch over the same verb constants, and an
 * unknown verb throws UnknownTestExecutorVerbException naming this driver. The three directory
 * verbs share one validator and one page type, while each of the other verbs has its own. Adding a
 * verb means extending LIST_OF_VERBS and all four switches.
 */
using PELTELOR.ElreVia.TestDriverFileIO.ConfigPages;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverFileIO
{
	[TypeGuid("{C8C4A4DA-E41A-4D1B-BB75-1CFF442B16B2}")]
	public class TestRunner : ITestRunner2, ITestCaseConfigurator, ITestActionConfigurationValidator
	{
		/// <summary>
		/// Returned by Name and passed into every unknown-verb exception.
		/// </summary>
		public const String DRIVER_NAME = "TestManager.FileIO";
		/// <summary>
		/// Verbs returns this same array instance on every call.
		/// </summary>
		private readonly String[] LIST_OF_VERBS =
		{
			TestActionCreateDirectory.VERB,
			TestActionDeleteDirectory.VERB,
			TestActionClearDirectory.VERB,
			TestActionCheckExists.VERB,
			TestActionReadFromFile.VERB,
			TestActionWriteToFile.VERB,
			TestActionDeleteFile.VERB,
		};

		#region ITestRunner Members

		/// <summary>
		/// Forwards with a null context, so the verb implementations receive null for their context
		/// parameter.
		/// </summary>
		public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			Execute(action, inputArgs, outputArgs, null);
		}

		#endregion
		public ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			// A C# string switch compares exactly and case-sensitively, so "checkexists" would be
			// rejected.
			switch (action.Command.Verb)
			{
				case TestActionCreateDirectory.VERB:
				case TestActionDeleteDirectory.VERB:
				case TestActionClearDirectory.VERB:
					// The create, delete and clear verbs share TestActionBase's single-directory
					// validator.
					return TestActionBase.ValidateConfigurationSingleDirectory(action);
				case TestActionDeleteFile.VERB:
					return TestActionDeleteFile.ValidateConfiguration(action);
				case TestActionWriteToFile.VERB:
					return TestActionWriteToFile.ValidateConfiguration(action);
				case TestActionReadFromFile.VERB:
					return TestActionReadFromFile.ValidateConfiguration(action);
				case TestActionCheckExists.VERB:
					return TestActionCheckExists.ValidateConfiguration(action);
				default:
					throw new UnknownTestExecutorVerbException("Unknown test verb", action.Title, action.Command.Verb, Name);
			}
		}
		#region ITestExecutionDriver Members

		public void Execute(
			ITestAction action, 
			ITestCaseInputArguments inputArgs, 
			ITestCaseOutputArguments outputArgs, 
			PELTELOR.ElreVia.TestManager.Execution.IExecutionContext context)
		{
			// Each case calls the static Execute of its verb class, passing all arguments,
			// including the possibly null context, straight through.
			switch (action.Command.Verb)
			{
				case TestActionCreateDirectory.VERB:
					TestActionCreateDirectory.Execute(action, inputArgs, outputArgs, context);
					break;
				case TestActionDeleteDirectory.VERB:
					TestActionDeleteDirectory.Execute(action, inputArgs, outputArgs, context);
					break;
				case TestActionClearDirectory.VERB:
					TestActionClearDirectory.Execute(action, inputArgs, outputArgs, context);
					break;
				case TestActionDeleteFile.VERB:
					TestActionDeleteFile.Execute(action, inputArgs, outputArgs, context);
					break;
				case TestActionWriteToFile.VERB:
					TestActionWriteToFile.Execute(action, inputArgs, outputArgs, context);
					break;
				case TestActionReadFromFile.VERB:
					TestActionReadFromFile.Execute(action, inputArgs, outputArgs, context);
					break;
				case TestActionCheckExists.VERB:
					TestActionCheckExists.Execute(action, inputArgs, outputArgs, context);
					break;
				default:
					throw new UnknownTestExecutorVerbException("Unknown test verb", action.Title, action.Command.Verb, Name);
			}
		}

		public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
		{
			switch (stVerb)
			{
				case TestActionCreateDirectory.VERB:
					return TestActionCreateDirectory.ConfigurationEntryDescriptions;
				case TestActionDeleteDirectory.VERB:
					return TestActionDeleteDirectory.ConfigurationEntryDescriptions;
				case TestActionClearDirectory.VERB:
					return TestActionClearDirectory.ConfigurationEntryDescriptions;
				case TestActionDeleteFile.VERB:
					return TestActionDeleteFile.ConfigurationEntryDescriptions;
				case TestActionWriteToFile.VERB:
					return TestActionWriteToFile.ConfigurationEntryDescriptions;
				case TestActionReadFromFile.VERB:
					return TestActionReadFromFile.ConfigurationEntryDescriptions;
				case TestActionCheckExists.VERB:
					return TestActionCheckExists.ConfigurationEntryDescriptions;
				default:
					// Only the verb string is available here, so it fills both the title and verb
					// arguments.
					throw new UnknownTestExecutorVerbException("Unknown test verb", stVerb, stVerb, Name);
			}
		}

		public string Name
		{
			get
			{
				return DRIVER_NAME;
			}
		}

		public string Description
		{
			get 
			{
				return Strings.Description_TestDriver;
			}
		}

		public string[] Verbs
		{
			get 
			{
				return LIST_OF_VERBS;
			}
		}

		#endregion

		#region ITestCaseConfigurator Members

		public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			switch (action.Command.Verb)
			{
				case TestActionCreateDirectory.VERB:
				case TestActionDeleteDirectory.VERB:
				case TestActionClearDirectory.VERB:
					// Each call builds new page objects bound to the given action, and the three
					// directory verbs share one page type.
					return new ITestCaseConfiguratorPage[] {new CreateDeleteClearDirectoryPage(action)};
				case TestActionDeleteFile.VERB:
					return new ITestCaseConfiguratorPage[] {new DeleteFilePage(action)};
				case TestActionWriteToFile.VERB:
					return new ITestCaseConfiguratorPage[] {new WriteToFilePage(action)};
				case TestActionReadFromFile.VERB:
					return new ITestCaseConfiguratorPage[] {new ReadFromFilePage(action)};
				case TestActionCheckExists.VERB:
					return new ITestCaseConfiguratorPage[] {new CheckExistsPage(action)};
				default:
					throw new UnknownTestExecutorVerbException("Unknown test verb", action.Title, action.Command.Verb, Name);
			}
		}

		#endregion
	}
}
