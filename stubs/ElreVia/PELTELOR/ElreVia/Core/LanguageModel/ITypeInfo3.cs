// Stand-in of the host (IDE core) type ITypeInfo3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Kind, value range and IEC name of a basic type.</summary>
    public interface ITypeInfo3 : ITypeInfo
    {
        /// <summary>As ITypeInfo.IsInteger (kept here too, for callers built against this interface).</summary>
        new bool IsInteger(TypeClass typeClass);
        bool IsBoolean(TypeClass typeClass);
        ulong GetTypeRangeHigh(TypeClass typeClass);
        long GetTypeRangeLow(TypeClass typeClass);
        string GetIecName(TypeClass typeClass);
        /// <summary>Whether values of the type class are blocks (structures, arrays, strings) rather than scalars.</summary>
        bool IsBlock(TypeClass typeClass);
    }
}
