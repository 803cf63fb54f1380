// Stand-in of the host (IDE core) type IDiffEngine3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The diff engine with three-way comparison and merging (part 185 holds it). (Members are added as parts need them.)</summary>
    public interface IDiffEngine3 : IDiffEngine
    {
    }
}
