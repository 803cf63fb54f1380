// Stand-in of the host (IDE core) type ISupportExternalRefactoring: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>A plug-in that takes part in the refactoring of IEC names in its own objects.</summary>
    public interface ISupportExternalRefactoring
    {
    }
}
