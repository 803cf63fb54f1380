/*
 * Holds the running timers by name with their start times. StartTimer adds a name, and StopTimer
 * removes it and returns both times.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.TestDrvPerformance.Properties;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvPerformance
{
	internal static class TimerHelper
	{
		#region private variables

		private static Dictionary<string, DateTime> s_timers = new Dictionary<string, DateTime>();

		#endregion

		internal static void StartTimer(string stName)
		{
			if (s_timers.ContainsKey(stName))
			{
				throw new InvalidOperationException(string.Format(Resources.TimerAlreadyRunning, stName));
			}
			s_timers.Add(stName, DateTime.Now);
		}

		internal static void StopTimer(string stName, out DateTime dtStart, out DateTime dtEnd)
		{
			// The end time is taken before the lookup, so the lookup itself is not measured.
			dtEnd = DateTime.Now;
			if (s_timers.TryGetValue(stName, out dtStart))
			{
				// Removing the entry lets the same name be started again.
				s_timers.Remove(stName);
			}
			else
            {
				throw new InvalidOperationException(string.Format(Resources.TimerNotRunning, stName));
			}
		}

	}
}
