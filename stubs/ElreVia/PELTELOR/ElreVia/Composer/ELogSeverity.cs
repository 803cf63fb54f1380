// Stand-in of the host's application composer (an IDE core plug-in) type ELogSeverity: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The severity of a message of the composer.</summary>
    public enum ELogSeverity
    {
        Information,
        Warning,
        Error,
        /// <summary>Points at a place related to the message before it (e.g. the other declaration of a name).</summary>
        RelatedInfo,
        /// <summary>The same as <see cref="Error"/> (002's spelling).</summary>
        LOGSEVERITY_ERROR = Error,
    }
}
