// Written for this build: the family's utility interface (not shipped), with the members its callers use.

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Creates data binding resolvers.</summary>
    public interface IDataBindingResolverFactory
    {
        IDataBindingResolver Create();
        IDataBindingResolver Create(string startSymbol, string endSymbol);
    }
}
