// Stand-in of the host (IDE core) type CompilerMessageEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>A message of the script compiler.</summary>
    public class CompilerMessageEventArgs : EventArgs
    {
        public CompilerMessageEventArgs(Severity severity, string stMessage, int nStartLine, int nStartColumn)
        {
            Severity = severity;
            Message = stMessage;
            StartLine = nStartLine;
            StartColumn = nStartColumn;
        }

        public Severity Severity { get; }
        public string Message { get; }
        public int StartLine { get; }
        public int StartColumn { get; }
    }
}
