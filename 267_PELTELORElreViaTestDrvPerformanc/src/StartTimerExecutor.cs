/*
 * Starts a named timer, which a later StopTimer action with the same name reads back.
 */
using System;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
	internal class StartTimerExecutor : ITestExecutor
	{
		#region Public Members

		#region ITestExecutor members

		public string Verb
		{
			get
			{
				return "StartTimer";
			}
		}

		public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			string stName = Common.GetRequiredString(action, Common.CFG_TIMERNAME, inputArgs);

			try
			{
				// Fails if a timer with this name is already running; that timer must be stopped
				// first.
				TimerHelper.StartTimer(stName);
			}
			catch (Exception ex)
			{
				// Any error becomes a test failure, and the original exception is kept as the
				// inner one.
				throw new TestFailedException(ex.Message, ex);
			}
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
				new StartTimerConfiguratorPage(action),
			};
		}

		#endregion

		#endregion
	}
}
