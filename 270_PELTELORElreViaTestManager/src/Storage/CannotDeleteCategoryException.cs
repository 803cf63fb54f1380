/*
 * A TestRepositoryException subtype with no added state; both constructors forward their arguments
 * unchanged.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestManager.Storage {
	[ReleasedClass]
	public class CannotDeleteCategoryException : TestRepositoryException {

		public CannotDeleteCategoryException( string stMessage)
			: base( stMessage) {
			
		}

		/// <summary>
		/// The inner exception is kept through the base constructor.
		/// </summary>
		public CannotDeleteCategoryException( string stMessage, Exception innerException)
			: base( stMessage, innerException) {

		}
	}
}
