// Stand-in of the host's application composer (an IDE core plug-in) type IEntry2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An entry of a section (a definition or a section), second version.</summary>
    public interface IEntry2 : IEntry
    {
    }
}
