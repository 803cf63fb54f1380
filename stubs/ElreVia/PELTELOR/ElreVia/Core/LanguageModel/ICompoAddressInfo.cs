// Stand-in of the host (IDE core) type ICompoAddressInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The place of a component: its offset in the structure or instance that holds it (the base).</summary>
    public interface ICompoAddressInfo : IAddressInfo
    {
        int Offset { get; }

        IAddressInfo Base { get; }
    }
}
