// Stand-in of the host (IDE core) type AccessFlag: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CompilerServices
{
    /// <summary>How a cross reference uses a symbol.</summary>
    public enum AccessFlag
    {
        /// <summary>Its declaration.</summary>
        DEF,
        READ,
        WRITE,
        CALL
    }
}
