/*
 * Concrete base for the storage exceptions under TestManagerException; unlike TestManagerException
 * it is not abstract, so it can be thrown directly.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Storage {
	[ReleasedClass]
	public class TestRepositoryException : TestManagerException {
		public TestRepositoryException( string stMessage)
			: base( stMessage) {
			
		}

		/// <summary>
		/// Passes the inner exception up to TestManagerException.
		/// </summary>
		public TestRepositoryException( string stMessage, Exception innerException)
			: base( stMessage, innerException) {

		}

	}

}
