/*
 * Serves as the scripting test driver by forwarding execution, configuration entries,
 * configuration pages and validation to the TestActionBase registered for the action's verb. The
 * verb table is built on first use and holds a single entry, ExecuteScript. Unknown verbs raise
 * UnknownTestExecutorVerbException for execution and validation, and NotImplementedException for
 * configuration entries and pages.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestDriverScripting
{
    /// <summary>
    /// The actual Scripting test driver
    /// </summary>
	[TypeGuid("{6EFD00F5-6153-40E9-8CD9-1BA42F230BB2}")]
	public class TestRunner: ITestRunner2, ITestCaseConfigurator, ITestActionConfigurationValidator
	{
		/// <summary>
		/// Filled on first access to Actions and shared by all instances.
		/// </summary>
		static IDictionary<string, TestActionBase> s_actions = null;
		public const string DRIVER_NAME = "TestManager.Scripting";

		private static IDictionary<string, TestActionBase> Actions
		{
			get 
			{
				if (s_actions == null)
				{
					s_actions = new Dictionary<string, TestActionBase>();
					s_actions.Add(TestActionExecuteScript.VERB, new TestActionExecuteScript());
				}
				return s_actions;
			}
		}


		public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs, IExecutionContext context)
		{
			TestActionBase driverAction;
			// TryGetValue leaves driverAction null for an unknown verb, which the else branch
			// reports.
			Actions.TryGetValue(action.Command.Verb, out driverAction);
			if (driverAction != null)
			{
				driverAction.Execute(action, inputArgs, outputArgs, context);
			}
			else
			{
				throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, this.Name);
			}
		}

		/// <summary>
		/// Forwards to the four-argument overload with a null execution context.
		/// </summary>
		public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			this.Execute(action, inputArgs, outputArgs, null);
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
			// Lists the verbs from the table's keys, currently just ExecuteScript.
			get { return Actions.Keys.ToArray(); }
		}

		/// <summary>
		/// Unlike Execute, an unknown verb here raises NotImplementedException.
		/// </summary>
		public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
		{
			TestActionBase driverAction;
			Actions.TryGetValue(stVerb, out driverAction);
			if (driverAction != null)
			{
				return driverAction.ConfigurationEntryDescriptions;
			}
			else
			{
				throw new System.NotImplementedException("No descriptions");
			}
		}

		/// <summary>
		/// Gets single instance of this class.
		/// </summary>
		public static TestRunner Instance = new TestRunner();
		#region ITestCaseConfigurator interface
		public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			TestActionBase driverAction;
			Actions.TryGetValue(action.Command.Verb, out driverAction);
			if (driverAction != null)
			{
				return driverAction.CreateConfigPages(action);
			}
			else
			{
				throw new System.NotImplementedException("No configuration pages implemented yet!");
			}
		}
		#endregion

		#region ITestActionConfigurationValidator interface
		/// <summary>
		/// Uses the same verb lookup and the same exception for an unknown verb as Execute.
		/// </summary>
		public ICollection<IMessage> ValidateConfiguration(ITestAction action)
		{
			TestActionBase driverAction;
			Actions.TryGetValue(action.Command.Verb, out driverAction);
			if (driverAction != null)
			{
				return driverAction.ValidateConfiguration(action);
			}
			else
			{
				throw new UnknownTestExecutorVerbException("Unknown command", action.Title, action.Command.Verb, this.Name);
			}
		}
		#endregion
	}
}
