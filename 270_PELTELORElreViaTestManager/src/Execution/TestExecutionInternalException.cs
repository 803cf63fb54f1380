/*
 * An execution exception kind with no state of its own, built from a message and, if given, an
 * inner exception.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Execution {
	[ReleasedClass]
	public class TestExecutionInternalException : TestExecutionException {
		/// <summary>
		/// The message is passed through to the base without change.
		/// </summary>
		public TestExecutionInternalException(string stMessage) : base(stMessage) { }
		public TestExecutionInternalException(string stMessage, Exception innerException) : base(stMessage, innerException) { }
	}
}
