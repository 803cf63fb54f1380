// Stand-in of the host's application composer (an IDE core plug-in) type IMsg: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A message of the declaration parser or analyser.</summary>
    public interface IMsg
    {
        ELogSeverity Severity { get; }

        string Message { get; }

        ISourcePos Position { get; }
    }
}
