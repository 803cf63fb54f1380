/*
 * Another TestExecutionException kind without extra state; both constructors hand their arguments
 * straight to the base unchanged.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.TestManager.Execution {
	
	[ReleasedClass]
	public class NotMonitoredYetExecption : TestExecutionException {
		public NotMonitoredYetExecption(string stMessage)
			: base(stMessage) {

		}

		/// <summary>
		/// Passes the inner exception up so its stack trace stays reachable.
		/// </summary>
		public NotMonitoredYetExecption(string stMessage, Exception innerException)
			: base(stMessage, innerException) {
		}
	}
}
