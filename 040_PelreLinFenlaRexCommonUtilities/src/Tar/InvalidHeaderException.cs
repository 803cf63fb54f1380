using System;
namespace PelreLin.FenlaRex.CommonUtilities.Tar
{

	/// <summary>
	/// This exception is used to indicate that there is a problem
	/// with a TAR archive header.
	/// </summary>
	[Serializable]
	public class InvalidHeaderException : TarException
	{
		/// <summary>
		/// Initialises a new instance of the InvalidHeaderException class.
		/// </summary>
		public InvalidHeaderException()
		{
		}
		
		/// <summary>
		/// Initialises a new instance of the InvalidHeaderException class with a specified message.
		/// </summary>
		/// <param name="message">Message describing the exception cause.</param>
		public InvalidHeaderException(string message) : base(message)
		{
		}
		
		/// <summary>
		/// Initialises a new instance of the InvalidHeaderException class with a specified message
		/// and the exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">Message describing the exception cause.</param>
		/// <param name="exception">The exception that is the cause of the current exception.</param>
		public InvalidHeaderException(string message, Exception exception) : base(message, exception)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the InvalidHeaderException class with serialized data.
		/// </summary>
		/// <param name="info">
		/// The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.
		/// </param>
		protected InvalidHeaderException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
