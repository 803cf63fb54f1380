/*
 * Keeps a shared table of performance counters of the current process, each registered with a log
 * file and an interval, and samples them on one background thread. StartLogging adds an entry and
 * starts the thread on first use, and StopLogging removes an entry. The worker loop walks the
 * table about every 100 ms and appends a line for each entry whose interval has passed. Every
 * access to the table takes a lock on it, so a registration and a sampling pass never run at the
 * same time.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.TestDrvPerformance.Properties;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
	internal static class PerformanceCounterHelper
	{
		/// <summary>
		/// Dictionary key. Two entries are equal when both the category and the counter names
		/// match, so the same counter can have only one registration at a time.
		/// </summary>
		private class PerformanceCounterIdentification
		{
			internal readonly string Category;
			internal readonly string Counter;

			internal PerformanceCounterIdentification(string stCategory, string stCounter)
			{
				Category = stCategory;
				Counter = stCounter;
			}

			public override bool Equals(object obj)
			{
				if (GetType() != obj.GetType()) return false;

				PerformanceCounterIdentification otherPerfCounter = (PerformanceCounterIdentification)obj;

				return this.Category == otherPerfCounter.Category && this.Counter == otherPerfCounter.Counter;
			}

			public override int GetHashCode()
            {
				return Category.GetHashCode() ^ Counter.GetHashCode();
            }
		}

        /// <summary>
        /// LastLogTick starts at 0, so the first pass after registration always logs at once.
        /// </summary>
        private class PerformanceCounterData
        {
            internal readonly PerformanceCounter Counter;
            internal readonly string LogFile;
			internal readonly int LogIntervalInMs;
            internal long LastLogTick;

			internal PerformanceCounterData(PerformanceCounter pc, string stLogFile, int nLogIntervalInMs)
            {
				this.Counter = pc;
				this.LogFile = stLogFile;
				this.LogIntervalInMs = nLogIntervalInMs;
			}
        }

		private static Dictionary<PerformanceCounterIdentification, PerformanceCounterData> s_performanceCounters = new Dictionary<PerformanceCounterIdentification, PerformanceCounterData>();

		internal static void StartLogging(string stCategory, string stCounter, string stLogFile, int nLogIntervalInMs)
        {
			lock (s_performanceCounters)
			{
				PerformanceCounterIdentification pci = new PerformanceCounterIdentification(stCategory, stCounter);
				if (s_performanceCounters.ContainsKey(pci))
				{
					throw new System.InvalidOperationException(string.Format(Resources.PerformanceCounterAlreadyLogging, stCategory, stCounter));
				}

				PerformanceCounterData pcd = new PerformanceCounterData(
					new PerformanceCounter(stCategory, stCounter, Process.GetCurrentProcess().ProcessName), 
					stLogFile, 
					nLogIntervalInMs);
				s_performanceCounters.Add(pci, pcd);

				// One background thread is started with the first registration and never ends. It
				// is a background thread, so it does not keep the process alive.
				if (_workerThread == null)
				{
					_workerThread = new Thread(WorkerThread);
					_workerThread.IsBackground = true;
					_workerThread.Start();
				}
			}
        }

		private static Thread _workerThread;

		internal static void StopLogging(string stCategory, string stCounter)
		{
			lock (s_performanceCounters)
			{
				PerformanceCounterIdentification pci = new PerformanceCounterIdentification(stCategory, stCounter);
				if (!s_performanceCounters.ContainsKey(pci))
				{
					throw new System.InvalidOperationException(string.Format(Resources.PerformanceCounterNotLogging, stCategory, stCounter));
				}

				s_performanceCounters.Remove(pci);
			}
		}

		private static void WorkerThread()
        {
			while (true)
            {
				long nowAsTick = System.DateTime.Now.Ticks;

				lock (s_performanceCounters)
				{
					foreach (var keyVal in s_performanceCounters)
					{
						// Ticks are 100 ns, so dividing by 10000 gives milliseconds. With a 500 ms
						// interval and a gap of 6,000,000 ticks this gives 600 > 500, and a line
						// is written. Because the loop sleeps 100 ms, lines come at about the
						// interval plus up to one pass.
						if ((nowAsTick - keyVal.Value.LastLogTick) / 10000 > keyVal.Value.LogIntervalInMs)
						{
							try
							{
								float value = keyVal.Value.Counter.NextValue();

								string stLogMsg = string.Format(Resources.PerformanceCounterResult, keyVal.Key.Category, keyVal.Key.Counter, value);
								File.AppendAllText(keyVal.Value.LogFile, System.Environment.NewLine + stLogMsg);
								// Set only after a successful write. On failure the old tick
								// stays, and the entry is tried again on the next pass.
								keyVal.Value.LastLogTick = nowAsTick;
							}
							catch
                            {
								// try again...
                            }
						}
					}
				}

				Thread.Sleep(100);
			}
        }
	}
}
