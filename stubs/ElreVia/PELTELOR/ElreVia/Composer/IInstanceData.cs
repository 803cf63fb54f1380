// Stand-in of the host's application composer (an IDE core plug-in) type IInstanceData: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The data an extension keeps for a module instance (e.g. the standard generator's visualization info).</summary>
    public interface IInstanceData
    {
    }
}
