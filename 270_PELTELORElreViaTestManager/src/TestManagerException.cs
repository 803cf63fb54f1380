/*
 * Abstract root of both the execution and storage exception families, derived from
 * System.ApplicationException; being abstract, only its subtypes can be thrown.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager {
	[ReleasedClass]
	public abstract class TestManagerException : ApplicationException {

		public TestManagerException( string stMessage)
			: base( stMessage) {
			
		}

		/// <summary>
		/// The message and inner exception go unchanged to ApplicationException.
		/// </summary>
		public TestManagerException( string stMessage, Exception innerException)
			: base( stMessage, innerException) {

		}

	}
}
