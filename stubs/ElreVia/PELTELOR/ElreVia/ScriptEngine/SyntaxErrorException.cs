// Stand-in of the host (IDE core) type SyntaxErrorException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A script source does not compile.</summary>
    public class SyntaxErrorException : Exception
    {
        public SyntaxErrorException(string stMessage, string stFile, int nLine, int nColumn, Exception inner)
            : base(stMessage, inner)
        {
            File = stFile;
            Line = nLine;
            Column = nColumn;
        }

        /// <summary>The file of the source, or null.</summary>
        public string File { get; }
        public int Line { get; }
        public int Column { get; }
    }
}
