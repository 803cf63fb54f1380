// Stand-in of the host (IDE core) type FBException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    /// <summary>A failure of the CNC function block library, with the source line of the program it concerns (-1: none).</summary>
    public class FBException : Exception
    {
        public FBException(string message)
            : this(message, -1)
        {
        }

        public FBException(string message, int sourceLine)
            : base(message)
        {
            SourceLine = sourceLine;
        }

        public int SourceLine { get; }
    }
}
