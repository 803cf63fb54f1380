/*
 * Two exception types for test execution inputs: a general one that names the argument concerned,
 * and a subtype for an argument that was expected but not supplied.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Execution {
	[ReleasedClass]
	public class TestExecutionInputArgumentException : TestExecutionArgumentException {
		/// <summary>
		/// The argument name goes to TestExecutionArgumentException next to the message; this type
		/// adds nothing else.
		/// </summary>
		public TestExecutionInputArgumentException(string stMessage, string stArgument)
			: base(stMessage, stArgument) {
		}

		public TestExecutionInputArgumentException(string stMessage, string stArgument, Exception innerException)
			: base(stMessage, stArgument, innerException) {
		}
	}

	[ReleasedClass]
	public class MissingTestExecutionInputArgumentException : TestExecutionInputArgumentException {
		/// <summary>
		/// stExpectedArgument names the argument that was looked for; it goes to the base in the
		/// same place as stArgument.
		/// </summary>
		public MissingTestExecutionInputArgumentException(string stMessage, string stExpectedArgument)
			: base(stMessage, stExpectedArgument) {
		}

		public MissingTestExecutionInputArgumentException(string stMessage, string stExpectedArgument, Exception innerException)
			: base(stMessage, stExpectedArgument, innerException) {
		}
	}
}
