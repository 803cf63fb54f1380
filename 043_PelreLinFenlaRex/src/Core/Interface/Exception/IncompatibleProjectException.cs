/*
 * Serializable exception for an incompatible project; each constructor forwards a root cause,
 * suggested actions and optionally a message and inner exception to the SeltaNixException base.
 */
using System;

namespace PelreLin.FenlaRex.Core.Interface.Exception
{
    [Serializable]
    public class IncompatibleProjectException : DiaException.SeltaNixException
    {
        public IncompatibleProjectException(string rootCause, string actions) :
            base(rootCause, actions)
        {
        }

        public IncompatibleProjectException(string rootCause, string actions, string message) :
            base(rootCause, actions, message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception as the inner cause, so its stack trace stays reachable.
        /// </summary>
        public IncompatibleProjectException(string rootCause, string actions, string message, System.Exception innerException) :
            base(rootCause, actions, message, string.Empty, innerException)
        {
        }

    }
}
