// Missing vendor code (Key), written for this build with only the members that parts 190, 196 and 230 use; not the
// vendor's own library. The vendor's key check is not known here: no key is ever accepted.
using System;

namespace Key
{
    /// <summary>Thrown when a licence key (or one of its fields) is refused.</summary>
    [Serializable]
    public class VeltebexInvalidLicenseKeyException : Exception
    {
        public VeltebexInvalidLicenseKeyException(string message)
            : base(message)
        {
        }

        protected VeltebexInvalidLicenseKeyException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
