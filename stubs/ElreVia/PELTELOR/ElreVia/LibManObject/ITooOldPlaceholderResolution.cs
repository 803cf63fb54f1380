// Stand-in of the host (IDE core) type ITooOldPlaceholderResolution: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A placeholder resolution that is older than the library needs. (Members are added as parts need them.)</summary>
    public interface ITooOldPlaceholderResolution
    {
    }
}
