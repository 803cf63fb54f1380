// Stand-in of the host's application composer (an IDE core plug-in) type ILoggerPos: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Where a logged message points to.</summary>
    public interface ILoggerPos
    {
    }
}
