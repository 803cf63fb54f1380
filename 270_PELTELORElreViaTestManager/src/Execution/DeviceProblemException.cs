/*
 * A separate TestExecutionException subtype with no state of its own, so handlers can tell it
 * apart only by its type.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Execution {
	[ReleasedClass]
	public class DeviceProblemException : TestExecutionException {

		/// <summary>
		/// The message goes unchanged to TestExecutionException.
		/// </summary>
		public DeviceProblemException(string stMessage)
			: base(stMessage) {

		}

		public DeviceProblemException(string stMessage, Exception innerException)
			: base(stMessage, innerException) {

		}
	}
}
