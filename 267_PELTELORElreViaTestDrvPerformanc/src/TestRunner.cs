/*
 * Test driver that sends each performance action, by its verb, to one of five executors registered
 * once in a static table. Execution, the verb list and the configuration pages are offered only
 * while the driver activator reports an active activation. Otherwise Execute throws and the lists
 * come back empty. Unknown verbs are reported through UnknownTestExecutorVerbException.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
	[TypeGuid("{16DE07D8-73CB-42e8-98B8-73E1CF34B692}")]
	public class TestRunner : ITestRunner, PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfigurator
	{
		/// <summary>
		/// Sorted verb list, built on the first request made while active and reused after that.
		/// </summary>
		private static string[] s_verbs;

		private static readonly Dictionary<string, ITestExecutor> EXECUTORS;

		internal static readonly string NAME = "ElreVia.Performance";

		static TestRunner()
		{
			ITestExecutor[] testExecutors = new ITestExecutor[]
			{
				new StartTimerExecutor(),
				new StopTimerExecutor(),
				new StartLogPerformanceCounterExecutor(),
				new StopLogPerformanceCounterExecutor(),
				new CapturePerformanceCounterExecutor()
			};

			EXECUTORS = new Dictionary<string, ITestExecutor>();
			foreach (ITestExecutor testExecutor in testExecutors)
			{
				// Keyed by each executor's Verb. Because the indexer is used, a repeated verb
				// would replace the earlier entry instead of throwing.
				EXECUTORS[testExecutor.Verb] = testExecutor;
			}
		}

		#region ITestRunner Members

		public void Execute(PELTELOR.ElreVia.TestManager.Storage.ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			if (TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator())
			{
				GetExecutor(action.Command.Verb, action.Title).Execute(action, inputArgs, outputArgs);
			}
			else
			{
				throw new TestManager.Execution.TestPreconditionsException("TestDriver is not enabled.");
			}
		}

		public string Name
        {
            get
            {
				return NAME;
			}
        }

		public string Description
		{
			get
			{
				return TestDrvPerformance.Properties.Resources.TestRunnerDescription;
			}
		}

		public string[] Verbs
		{
			get
			{
				// When inactive, an empty array is returned and the cache is left untouched, so
				// the verbs appear once activation is present.
				if (TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator())
				{
					if (s_verbs == null)
					{
						List<string> verbs = new List<string>(EXECUTORS.Keys);
						verbs.Sort();
						// Gives CapturePerformanceCounter, StartLogPerformanceCounter, StartTimer,
						// StopLogPerformanceCounter, StopTimer.
						s_verbs = verbs.ToArray();
					}
					return s_verbs;
				}
                else
                {
					return new string[0];
				}
			}
		}

		public ITestConfigurationEntryDescription[] GetConfigEntries(string stVerb)
		{
			// There is no activation check here and no action, so an unknown verb is reported with
			// an empty title.
			return GetExecutor(stVerb, string.Empty).ConfigEntries;
		}

		public PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage[] CreateConfigPages(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
		{
			if (TestManager.APTestDriverActivator.APActivator.Singleton.CheckForActiveActivator())
			{
				return GetExecutor(action.Command.Verb, action.Title).CreateConfigPages(action);
			}
			else
            {
				return new PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage[0];
			}
		}

		#endregion

		#region Private Members

		private static ITestExecutor GetExecutor(string stVerb, string stTitle)
		{
			EXECUTORS.TryGetValue(stVerb, out var executor);
			if (executor == null)
			{
				throw new TestManager.Execution.UnknownTestExecutorVerbException(TestDrvPerformance.Properties.Resources.UnknownCommand, stTitle, stVerb, NAME);
			}

			return executor;
		}

		#endregion
	}
}
