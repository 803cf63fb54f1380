// Stand-in of the host (IDE core) type IValueLocation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Where the code generator keeps an intermediate value (e.g. its register) between two nodes.</summary>
    public interface IValueLocation
    {
        object ValueLocation { get; set; }
    }
}
