using System;
using PELTELOR.ElreVia.TestDrvPerformance.Properties;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
	/// <summary>
	/// Reads a counter of the current process, optionally logs it, and fails if the value
	/// exceeds the limit.
	/// </summary>
	internal class CapturePerformanceCounterExecutor : ITestExecutor
	{
		#region Public Members

		#region ITestExecutor members

		public string Verb
		{
			get
			{
				return "CapturePerformanceCounter";
			}
		}

		public void Execute(ITestAction action, ITestCaseInputArguments inputArgs, ITestCaseOutputArguments outputArgs)
		{
			string stCategory = Common.GetRequiredString(action, Common.CFG_CATEGORY, inputArgs);
			string stCounter = Common.GetRequiredString(action, Common.CFG_COUNTER, inputArgs);
			float nMaxExpectedValue = Common.GetOptionalFloat(action, Common.CFG_MAXEXPECTEDVALUE, float.MaxValue, inputArgs);
			string stLogFile = Common.GetOptionalString(action, Common.CFG_LOGFILE, null, inputArgs);

			try
			{
				// The instance name is the current process name. Several processes with the same
				// name can make this pick another instance.
				System.Diagnostics.PerformanceCounter performanceCounter = new System.Diagnostics.PerformanceCounter(stCategory, stCounter, System.Diagnostics.Process.GetCurrentProcess().ProcessName);
				// For rate counters the first NextValue often returns 0, because a rate needs two
				// samples. So a second sample is taken after the documented one second wait.
				float value = performanceCounter.NextValue();
				System.Threading.Thread.Sleep(1000);
				value = performanceCounter.NextValue();

				if (stLogFile != null)
				{
					string stLogMsg = string.Format(Resources.PerformanceCounterResult, stCategory, stCounter, value);
					System.IO.File.AppendAllText(stLogFile, System.Environment.NewLine + stLogMsg);
				}

				// With no limit set, float.MaxValue means only an infinite value can fail.
				if (value > nMaxExpectedValue)
				{
					throw new TestFailedException(string.Format(Resources.ExpectedValueExceeded, stCategory, stCounter, value, nMaxExpectedValue));
				}
			}
			catch (TestFailedException)
			{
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
				new CapturePerformanceCounterConfiguratorPage(action),
			};
		}

		#endregion

		#endregion
	}
}
