/*
 * Abstract middle level for test execution errors below TestManagerException; it adds one optional
 * text that a caller can set beside the base message.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Execution {
	[ReleasedClass]
	public abstract class TestExecutionException : TestManagerException {
		/// <summary>
		/// Neither constructor sets this property, so it stays null until a caller assigns it after
		/// construction.
		/// </summary>
		public string AlternativeFormattedMessage { get; set; }

		public TestExecutionException(string stMessage)
			: base(stMessage) {

		}

		public TestExecutionException(string stMessage, Exception innerException)
			: base(stMessage, innerException) {

		}
	}
}
