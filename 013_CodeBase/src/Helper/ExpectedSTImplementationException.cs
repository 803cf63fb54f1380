/*
 * Defines an exception whose default message says an object lacks an embedded object implementing
 * ISTImplementationObject; other constructors pass a custom message, inner exception or serialized
 * data to Exception.
 */
using System;

namespace CodeBase.Helper
{
    [Serializable]
    public class ExpectedSTImplementationException : Exception
    {
        public ExpectedSTImplementationException() : base("The object doesn't have an embedded object that implement ISTImplementationObject.")
        { }
        /// <summary>
        /// Chains to the two-argument constructor with a null inner exception.
        /// </summary>
        public ExpectedSTImplementationException(string message) : this(message, null) { }
        public ExpectedSTImplementationException(string message , Exception innerException) : base(message , innerException) { }
        /// <summary>
        /// Restores the exception from serialized data.
        /// </summary>
        protected ExpectedSTImplementationException(System.Runtime.Serialization.SerializationInfo info , System.Runtime.Serialization.StreamingContext context) : base(info , context) { }
    }
}
