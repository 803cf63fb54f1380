/*
 * A plain exception type whose constructors forward an optional message and inner exception
 * unchanged to System.Exception.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface.Exception
{
    public class NotImplementedServiceException : System.Exception
    {
        /// <summary>
        /// Leaves the message to the System.Exception default.
        /// </summary>
        public NotImplementedServiceException()
        { }

        public NotImplementedServiceException(string message)
            : base(message)
        { }

        public NotImplementedServiceException(String message, System.Exception innerException) :
            base(message, innerException)
        {
        }
    }
}
