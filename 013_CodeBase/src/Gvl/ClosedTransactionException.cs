/*
 * Declares an exception type with no state of its own; each constructor passes its arguments
 * unchanged to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CodeBase.Gvl {
    [Serializable]
    public class ClosedTransactionException : Exception {
        public ClosedTransactionException() {
        }

        public ClosedTransactionException(string message)
            : base(message) {
        }

        public ClosedTransactionException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Lets serialization rebuild an instance from stored data; protected, so only the runtime
        /// and subclasses reach it.
        /// </summary>
        protected ClosedTransactionException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
