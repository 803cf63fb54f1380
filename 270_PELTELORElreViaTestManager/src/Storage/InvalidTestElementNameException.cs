/*
 * Adds nothing to TestRepositoryException; callers can only tell it apart by its type and message.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Storage {
	[ReleasedClass]
	public class InvalidTestElementNameException : TestRepositoryException {
		public InvalidTestElementNameException( string stMessage)
			: base( stMessage) {
			
		}

		/// <summary>
		/// The cause goes to the base as InnerException.
		/// </summary>
		public InvalidTestElementNameException( string stMessage, Exception innerException)
			: base( stMessage, innerException) {

		}
	}
}
