// Stand-in of the host (IDE core) type IFunctionAddressInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The address of a function call's value: the type the function returns.</summary>
    public interface IFunctionAddressInfo : IAddressInfo
    {
        ICompiledType ResultCompiledType { get; }
    }
}
