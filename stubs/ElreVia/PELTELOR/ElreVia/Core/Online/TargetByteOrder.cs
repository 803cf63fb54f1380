// Stand-in of the host (IDE core) type TargetByteOrder: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The byte order of the controller's data.</summary>
    public enum TargetByteOrder
    {
        /// <summary>Little endian.</summary>
        Intel,
        /// <summary>Big endian.</summary>
        Motorola
    }
}
