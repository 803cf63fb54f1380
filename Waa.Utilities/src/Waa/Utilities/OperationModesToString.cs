// Missing vendor code (Waa.Utilities), written for this build from its callers (194's edition table); not the vendor's own file.
using System;

namespace Waa.Utilities
{
    /// <summary>The display names of the editions (operation modes).</summary>
    public static class OperationModesToString
    {
        public static string ToString(string operationMode)
        {
            switch (operationMode)
            {
                case "Professional":
                case "Advanced":
                case "Basic":
                case "Lite":
                    return operationMode;
                default:
                    throw new ArgumentException("Unknown operation mode: " + operationMode, nameof(operationMode));
            }
        }
    }
}
