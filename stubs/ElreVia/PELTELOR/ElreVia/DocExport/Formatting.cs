// Stand-in of the host (IDE core) type Formatting: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.DocExport
{
    /// <summary>How exported documentation is laid out.</summary>
    public enum Formatting
    {
        None,
        /// <summary>Nested values are indented.</summary>
        Indented
    }
}
