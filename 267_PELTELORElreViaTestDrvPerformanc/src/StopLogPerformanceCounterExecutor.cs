/*
 * Ends the background logging that StartLogPerformanceCounter started for one category and counter
 * pair.
 */
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
	internal class StopLogPerformanceCounterExecutor : ITestExecutor
	{
		#region Public Members

		#region ITestExecutor members

		public string Verb
		{
			get
			{
				return "StopLogPerformanceCounter";
			}
		}

		public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			string stCategory = Common.GetRequiredString(action, Common.CFG_CATEGORY, inputArgs);
			string stCounter = Common.GetRequiredString(action, Common.CFG_COUNTER, inputArgs);

			// Only the registration is removed, so lines already written stay in the log file. A
			// pair that is not being logged raises InvalidOperationException, which is passed on
			// as it is, not as a test failure.
			PerformanceCounterHelper.StopLogging(stCategory, stCounter);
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
				new StopLogPerformanceCounterConfiguratorPage(action),
			};
		}

		#endregion

		#endregion
	}
}
