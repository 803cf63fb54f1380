// Written for this build: part 161's own missing code (from its callers, only the members they call).
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>An error of the FDT integration (its text says what went wrong; it is shown to the user or cancels an action).</summary>
    public class FdtException : Exception
    {
        public FdtException(string message)
            : base(message)
        {
        }
    }
}
