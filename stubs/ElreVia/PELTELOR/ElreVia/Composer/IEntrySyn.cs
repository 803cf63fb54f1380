// Stand-in of the host (IDE core) type IEntrySyn: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An entry of a section as written (a section's head or a definition).</summary>
    public interface IEntrySyn
    {
        string Name { get; }
        ISourcePos Pos { get; }
    }
}
