using System;

namespace PelreLin.FwPkg.Update.Exception
{
	/// <summary>
	/// This class provide base exception for Package
	/// </summary>
	public class CorruptedPackageException : PkgException
    {
		#region Constructor/Destructor
		/// <summary>
		/// Create a new instance of <see cref="CorruptedPackageException"/>.
		/// </summary>
		public CorruptedPackageException() { }

		/// <summary>
		/// Create a new instance of <see cref="CorruptedPackageException"/>.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		public CorruptedPackageException(String message) : base(message) { }

		/// <summary>
		/// Create a new instance of <see cref="CorruptedPackageException"/> with an inner exception.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception.
		/// </param>
		public CorruptedPackageException(String message, System.Exception innerException) 
			: base(message, innerException) { }
		#endregion
	}
}
