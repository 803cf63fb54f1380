// Stand-in of the host (IDE core) type ITransientObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Marks an object type that lives only in memory and is not saved with the project.</summary>
    public interface ITransientObject
    {
    }
}
