/*
 * Starts background logging of a process performance counter to a file at a fixed interval, and
 * returns at once.
 */
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
	internal class StartLogPerformanceCounterExecutor : ITestExecutor
	{
		#region Public Members

		#region ITestExecutor members

		public string Verb
		{
			get
			{
				return "StartLogPerformanceCounter";
			}
		}

		public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			string stCategory = Common.GetRequiredString(action, Common.CFG_CATEGORY, inputArgs);
			string stCounter = Common.GetRequiredString(action, Common.CFG_COUNTER, inputArgs);
			// The log file is required here, because this verb has no other output for the
			// samples.
			string stLogFile = Common.GetRequiredString(action, Common.CFG_LOGFILE, inputArgs);
			int nLogIntervalInMs = Common.GetRequiredInt(action, Common.CFG_LOGINTERVAL, inputArgs);

			// The helper's worker thread writes the samples until StopLogPerformanceCounter runs
			// with the same category and counter. A pair that is already being logged raises
			// InvalidOperationException here, and it is not wrapped in TestFailedException.
			PerformanceCounterHelper.StartLogging(stCategory, stCounter, stLogFile, nLogIntervalInMs);
		}

		public ITestConfigurationEntryDescription[] ConfigEntries
		{
			get
			{
				return Common.EMPTY_CONFIG_ENTRIES;
			}
		}

		public ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action)
		{
			return new ITestCaseConfiguratorPage[] {
				new StartLogPerformanceCounterConfiguratorPage(action),
			};
		}

		#endregion

		#endregion

	}
}
