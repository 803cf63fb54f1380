using System;

namespace PelreLin.FenlaRex.Core.Interface.Exception
{
    /// <summary>
    /// Exception to throw when an operation is not available for the user
    /// </summary>
    public class NoAccessRightsException : System.Exception
    {
        public NoAccessRightsException()
        { }
            
        public NoAccessRightsException(string message)
            :base(message)
        { }

        /// <summary>
        /// Wraps the underlying failure so the cause of the denied operation stays available
        /// through InnerException.
        /// </summary>
        public NoAccessRightsException(String message, System.Exception innerException) :
            base(message, innerException)
        {
        }
    }
}
