/*
 * Adds no members to TestExecutionException, so code that catches it learns nothing beyond its
 * type and the message it carries.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Execution {
	[ReleasedClass]
	public class NotLoggedInException : TestExecutionException {
		
		public NotLoggedInException(string stMessage)
			: base(stMessage) {

		}

		/// <summary>
		/// Keeps the underlying exception as InnerException so the original cause is not lost.
		/// </summary>
		public NotLoggedInException(string stMessage, Exception innerException)
			: base(stMessage, innerException) {
		}
	}
}
