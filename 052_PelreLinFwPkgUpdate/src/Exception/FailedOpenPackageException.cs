using System;

namespace PelreLin.FwPkg.Update.Exception
{
	/// <summary>
	/// This class provide base exception for Package
	/// </summary>
	public class FailedOpenPackageException : PkgException
    {
		#region Constructor/Destructor
		/// <summary>
		/// Create a new instance of <see cref="FailedOpenPackageException"/>.
		/// </summary>
		public FailedOpenPackageException() { }

		/// <summary>
		/// Create a new instance of <see cref="FailedOpenPackageException"/>.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		public FailedOpenPackageException(String message) : base(message) { }

		/// <summary>
		/// Create a new instance of <see cref="FailedOpenPackageException"/> with an inner exception.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception.
		/// </param>
		public FailedOpenPackageException(String message, System.Exception innerException) 
			: base(message, innerException) { }
		#endregion
	}
}
