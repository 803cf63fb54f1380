// Stand-in of the host (IDE core) type ContentAlignment: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>How the data of a tag is aligned (Align40: to 4 bytes).</summary>
    public enum ContentAlignment
    {
        Align40,
        /// <summary>Another alignment of the data (the stand-in pads such data to whole bytes).</summary>
        Align42
    }
}
