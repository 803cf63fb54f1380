using System;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
    /// <summary>
    /// Raised when a service request to a sub-node fails. It derives from ApplicationException
    /// rather than ExtensionSafetyOnlineException, so a catch of ExtensionSafetyOnlineException
    /// does not catch it.
    /// </summary>
    public class SendSubNodeServiceException : ApplicationException
    {
        public SendSubNodeServiceException(string message)
                : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException so the cause of a failed sub-node request
        /// is preserved.
        /// </summary>
        public SendSubNodeServiceException(string message, Exception innerException)
                : base(message, innerException)
        {
        }
    }
    /// <summary>
    /// Exception class for all exception that can occur in handling of safety extension commands.
    /// </summary>
    public class ExtensionSafetyOnlineException : ApplicationException
    {
        /// <summary>
        /// Creates the exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public ExtensionSafetyOnlineException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates the exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that caused this exception.</param>
        public ExtensionSafetyOnlineException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
