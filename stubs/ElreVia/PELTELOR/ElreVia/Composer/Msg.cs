// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type Msg: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A message of the declaration reader or analyser.</summary>
    public class Msg : IMsg
    {
        public Msg(ELogSeverity severity, string stMessage, ISourcePos position)
        {
            Severity = severity;
            Message = stMessage;
            Position = position;
        }

        public ELogSeverity Severity { get; }

        public string Message { get; }

        public ISourcePos Position { get; }

        public override string ToString()
        {
            return Severity + (Position == null ? "" : " (" + Position + ")") + ": " + Message;
        }
    }
}
