// Missing vendor code (CodeBase.DeviceBinding), written for this build from its caller (013's variable-name verifier); not the
// vendor's own file. Compiled into 013_CodeBase.
using System;

namespace CodeBase.DeviceBinding
{
    /// <summary>A verifier names a field that the device binding does not declare.</summary>
    [Serializable]
    public class IncorrectFieldNameException : Exception
    {
        public IncorrectFieldNameException(string message)
            : base(message)
        {
        }
    }
}
