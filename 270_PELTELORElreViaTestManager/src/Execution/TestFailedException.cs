/*
 * Exception for a failed test whose message can also be built from a composite format string; the
 * formatting overloads run String.Format and then chain to the plain constructors.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Execution {
	[ReleasedClass]
	public class TestFailedException : TestExecutionException {
		public TestFailedException(string stMessage)
			: base(stMessage) {

		}

		public TestFailedException(string stMessage, Exception innerException)
			: base(stMessage, innerException) {
		}

		/// <summary>
		/// For example, ("Step {0} of {1}", 2, 5) gives the message "Step 2 of 5"; String.Format
		/// throws FormatException if the format refers to more items than are given.
		/// </summary>
		public TestFailedException(string stFormat, params object[] parameters)
			: this(String.Format(stFormat, parameters)) {
		}

		/// <summary>
		/// A single argument whose type is Exception binds to the inner-exception constructor
		/// instead, so any {0} in the text is left unformatted.
		/// </summary>
		public TestFailedException(string stFormat, object parameter)
			: this(String.Format(stFormat, parameter)) {
		}

		public TestFailedException(string stFormat, Exception innerException, params object[] parameters)
			: this(String.Format(stFormat, parameters), innerException) {
		}
	}
}
