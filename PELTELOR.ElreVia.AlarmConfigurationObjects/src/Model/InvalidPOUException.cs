// Written for this build: part of 101's own code that was not shipped.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A call notification's additional parameters name a type that is no structure.</summary>
    [Serializable]
    public class InvalidPOUException : Exception
    {
        public InvalidPOUException(ISignature signature)
            : base("Not a structure: " + (signature == null ? string.Empty : signature.OrgName))
        {
            Signature = signature;
        }

        public ISignature Signature { get; }
    }
}
