using System;

namespace PelreLin.FwPkg.Update.Exception
{
	/// <summary>
	/// This class provide base exception for Package
	/// </summary>
	public class CorruptedManifestException : PkgException
    {
		#region Constructor/Destructor
		/// <summary>
		/// Create a new instance of <see cref="CorruptedManifestException"/>.
		/// </summary>
		public CorruptedManifestException() { }

		/// <summary>
		/// Create a new instance of <see cref="CorruptedManifestException"/>.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		public CorruptedManifestException(String message) : base(message) { }

		/// <summary>
		/// Create a new instance of <see cref="CorruptedManifestException"/> with an inner exception.
		/// </summary>
		/// <param name="message">
		/// The message that describes the error.
		/// </param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception.
		/// </param>
		public CorruptedManifestException(String message, System.Exception innerException) 
			: base(message, innerException) { }
		#endregion
	}
}
