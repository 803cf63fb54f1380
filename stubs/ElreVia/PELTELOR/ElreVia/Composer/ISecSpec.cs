// Stand-in of the host's application composer (an IDE core plug-in) type ISecSpec: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The specification of a section (<see cref="IDefSpecFactory.CreateSecSpec"/>).</summary>
    public interface ISecSpec : IEntrySpec
    {
    }
}
