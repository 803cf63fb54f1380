// Written for this build: the family's utility interface (not shipped), with the members its callers use.

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Replaces bindings (expressions between a start and an end symbol) in a text by their values on a context object.</summary>
    public interface IDataBindingResolver
    {
        string StartSymbol { get; }
        string EndSymbol { get; }
        int SymbolSize { get; }
        bool TryResolve(string src, object context, out string results);
    }
}
