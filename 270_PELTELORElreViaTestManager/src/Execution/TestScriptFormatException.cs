/*
 * Derives straight from TestManagerException and not from TestExecutionException, so handlers that
 * catch only execution errors do not see it.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Execution {
	[ReleasedClass]
	public class TestScriptFormatException : TestManagerException {
		public TestScriptFormatException(string stMessage)
			: base(stMessage) {

		}

		/// <summary>
		/// The base keeps the inner exception.
		/// </summary>
		public TestScriptFormatException(string stMessage, Exception innerException)
			: base(stMessage, innerException) {

		}
	}

}
