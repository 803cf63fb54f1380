// Stand-in of the host (IDE core) type IStackRelativeAddressInfo2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The address of a value on the stack of a POU.</summary>
    public interface IStackRelativeAddressInfo2 : IAddressInfo
    {
        bool StackRelative { get; }

        int Offset { get; }
    }
}
