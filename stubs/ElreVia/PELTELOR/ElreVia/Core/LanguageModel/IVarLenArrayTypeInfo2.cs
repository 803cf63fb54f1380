// Stand-in of the host (IDE core) type IVarLenArrayTypeInfo2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Type facts about variable-length arrays (ARRAY[*] OF ...).</summary>
    public interface IVarLenArrayTypeInfo2 : ITypeInfo
    {
        /// <summary>True when the variable is a variable-length array; then its type text.</summary>
        bool IsVarLenArray(IVariable variable, out string typeString);
    }
}
