// Stand-in of the host (IDE core) type PrintType: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>What a print run makes: the printout of one editor, or the documentation of the project.</summary>
    public enum PrintType
    {
        Print,
        Document
    }
}
