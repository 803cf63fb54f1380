// Stand-in of the host (IDE core) type ITypeInfo4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ITypeInfo4 : ITypeInfo3
    {
        /// <summary>Whether the class is a floating point type (REAL, LREAL).</summary>
        bool IsReal(TypeClass typeClass);

        /// <summary>Whether the class is a 64-bit ("long") type.</summary>
        bool IsLType(TypeClass typeClass);
    }
}
