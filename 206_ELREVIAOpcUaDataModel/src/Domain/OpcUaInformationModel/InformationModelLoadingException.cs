/*
 * Declares an exception derived from ApplicationException that adds no fields of its own, passing
 * any message and inner exception straight to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel
{
    [Serializable]
    public class InformationModelLoadingException : ApplicationException
    {
        public InformationModelLoadingException() { }

        public InformationModelLoadingException(string message) : base(message) { }

        public InformationModelLoadingException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Restores the exception from SerializationInfo during formatter-based deserialization,
        /// which the Serializable attribute enables.
        /// </summary>
        protected InformationModelLoadingException(SerializationInfo info, StreamingContext context)
                             : base(info, context) { }
    }
}
