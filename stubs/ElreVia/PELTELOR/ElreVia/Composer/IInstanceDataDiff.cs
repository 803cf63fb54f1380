// Stand-in of the host's application composer (an IDE core plug-in) type IInstanceDataDiff: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>How an instance's data differs from what its (changed) module declares.</summary>
    public interface IInstanceDataDiff
    {
    }
}
