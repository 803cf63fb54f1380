/*
 * A TestExecutionException kind that carries only a message and an optional inner exception.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Execution {
	[ReleasedClass]
	public class TestPreconditionsException : TestExecutionException {
		public TestPreconditionsException(string stMessage)
			: base(stMessage) {

		}

		/// <summary>
		/// The inner exception is passed up unchanged to keep the original cause.
		/// </summary>
		public TestPreconditionsException(string stMessage, Exception innerException)
			: base(stMessage, innerException) {

		}
	}
}
