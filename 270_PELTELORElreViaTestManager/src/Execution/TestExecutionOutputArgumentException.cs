/*
 * Output-side counterpart of the input argument exceptions: a general type that names an argument,
 * and a subtype for an output argument that was expected but missing.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Execution {
	[ReleasedClass]
	public class TestExecutionOutputArgumentException : TestExecutionArgumentException {
		/// <summary>
		/// Message and argument name go to TestExecutionArgumentException; nothing else is stored
		/// here.
		/// </summary>
		public TestExecutionOutputArgumentException(string stMessage, string stArgument)
			: base(stMessage, stArgument) {
		}

		public TestExecutionOutputArgumentException(string stMessage, string stArgument, Exception innerException)
			: base(stMessage, stArgument, innerException) {
		}
	}

	[ReleasedClass]
	public class MissingTestExecutionOutputArgumentException : TestExecutionOutputArgumentException {
		/// <summary>
		/// The expected argument name goes to the base where stArgument would go.
		/// </summary>
		public MissingTestExecutionOutputArgumentException(string stMessage, string stExpectedArgument)
			: base(stMessage, stExpectedArgument) {
		}

		public MissingTestExecutionOutputArgumentException(string stMessage, string stExpectedArgument, Exception innerException)
			: base(stMessage, stExpectedArgument, innerException) {
		}
	}
}
