/*
 * Stops a named timer and can append its start time, end time and duration to a log file. It fails
 * the test if the duration is over the allowed maximum.
 */
using System;
using PELTELOR.ElreVia.TestDrvPerformance.Properties;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
	internal class StopTimerExecutor : ITestExecutor
	{
		#region Public Members

		#region ITestExecutor members

		public string Verb
		{
			get
			{
				return "StopTimer";
			}
		}

		public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			string stName = Common.GetRequiredString(action, Common.CFG_TIMERNAME, inputArgs);
			// Defaults to int.MaxValue, so with no limit set only a duration of more than about
			// 24.8 days would fail.
			int nMaxExpectedDurationInMs = Common.GetOptionalInt(action, Common.CFG_MAXEXPECTEDDURATION, int.MaxValue, inputArgs);
			string stLogFile = Common.GetOptionalString(action, Common.CFG_LOGFILE, null, inputArgs);

			try
			{
				TimerHelper.StopTimer(stName, out var start, out var end);

				if (stLogFile != null)
				{
					// Written before the limit check, so a run that takes too long is still
					// logged.
					string stLogMsg = string.Format(Resources.TimerResult, stName, start.ToLongTimeString(), end.ToLongTimeString(), (end - start).ToString());
					System.IO.File.AppendAllText(stLogFile, System.Environment.NewLine + stLogMsg);
				}

				if ((end - start).TotalMilliseconds > nMaxExpectedDurationInMs)
				{
					// There are 10000 ticks per millisecond, so a 500 ms limit becomes 5,000,000
					// ticks, shown as 00:00:00.5000000. The long literal keeps the product from
					// overflowing int.
					throw new TestFailedException(string.Format(Resources.ExpectedDurationExceeded, stName, (end - start).ToString(), new TimeSpan(10000L * nMaxExpectedDurationInMs).ToString()));
				}
			}
			catch (TestFailedException)
			{
				// Lets the limit failure through unchanged, so only other errors, such as an
				// unknown timer or a file error, are wrapped below.
				throw;
			}
			catch (Exception ex)
			{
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
				new StopTimerConfiguratorPage(action),
			};
		}

		#endregion

		#endregion
	}
}
