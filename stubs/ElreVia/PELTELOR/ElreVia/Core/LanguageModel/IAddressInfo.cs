// Stand-in of the host (IDE core) type IAddressInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Where a referenced variable lies in the application.</summary>
    public interface IAddressInfo
    {
    }
}
