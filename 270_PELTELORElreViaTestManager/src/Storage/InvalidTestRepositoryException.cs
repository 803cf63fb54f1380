/*
 * A storage exception type with no fields; each constructor hands its arguments to
 * TestRepositoryException.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Storage {
	[ReleasedClass]
	public class InvalidTestRepositoryException : TestRepositoryException {
		public InvalidTestRepositoryException( string stMessage)
			: base( stMessage) {
			
		}

		/// <summary>
		/// Keeps the original cause as InnerException.
		/// </summary>
		public InvalidTestRepositoryException( string stMessage, Exception innerException)
			: base( stMessage, innerException) {

		}
	}
}
