using System;

namespace PelreLin.FwPkg.Update.Exception
{
	/// <summary>
	/// This class provide base exception for Package
	/// </summary>
	public class PkgException : System.Exception
    {
		#region Constructor/Destructor
		/// <summary>
		/// Create a new instance of <see cref="PkgException"/>.
		/// </summary>
		public PkgException() { }

		/// <summary>
		/// Create a new instance of <see cref="PkgException"/>.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		public PkgException(String message) : base(message) { }

		/// <summary>
		/// Create a new instance of <see cref="PkgException"/> with an inner exception.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception.
		/// </param>
		public PkgException(String message, System.Exception innerException) 
			: base(message, innerException) { }
		#endregion
	}
}
