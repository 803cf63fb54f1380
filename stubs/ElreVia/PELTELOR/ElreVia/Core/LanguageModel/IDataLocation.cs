// Stand-in of the host (IDE core) type IDataLocation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Where the data of a node lies.</summary>
    public interface IDataLocation
    {
    }
}
