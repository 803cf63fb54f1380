// Stand-in of the host (IDE core) type MonitoringMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>How a text editor shows values while online.</summary>
    public enum MonitoringMode
    {
        /// <summary>No values (the text only, read-only).</summary>
        Inactive,
        /// <summary>Values inline in the text.</summary>
        Monitoring,
        /// <summary>A watch list in place of the text.</summary>
        Debug,
        // Names 010 uses (added for this build).
        None = Inactive
    }
}
