// Stand-in of the host (IDE core) type ITypeInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Facts about the IEC basic types.</summary>
    public interface ITypeInfo
    {
        bool IsInteger(TypeClass typeClass);

        /// <summary>Whether the class is a signed integer.</summary>
        bool IsSigned(TypeClass typeClass);
    }
}
