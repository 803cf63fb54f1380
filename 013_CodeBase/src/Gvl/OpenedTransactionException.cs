/*
 * Declares an exception type that adds no fields; every constructor forwards message and inner
 * exception to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CodeBase.Gvl {
    [Serializable]
    public class OpenedTransactionException : Exception {
        public OpenedTransactionException() {
        }

        public OpenedTransactionException(string message)
            : base(message) {
        }

        public OpenedTransactionException(string message, Exception innerException)
            : base(message, innerException) {
        }

        /// <summary>
        /// Deserialization constructor paired with the Serializable attribute; the base class
        /// restores the stored message.
        /// </summary>
        protected OpenedTransactionException(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
