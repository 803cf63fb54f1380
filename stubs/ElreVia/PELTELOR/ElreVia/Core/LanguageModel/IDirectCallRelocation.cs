// Stand-in of the host (IDE core) type IDirectCallRelocation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A place of a code that holds the address of a POU called directly.</summary>
    public interface IDirectCallRelocation : IRelocation
    {
    }
}
