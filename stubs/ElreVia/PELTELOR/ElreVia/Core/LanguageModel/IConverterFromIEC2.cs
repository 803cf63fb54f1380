// Stand-in of the host (IDE core) type IConverterFromIEC2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterFromIEC2 : IConverterFromIEC
    {
        /// <summary>The value of a literal read as a value of the expected type class; the class of the value read.</summary>
        void GetLiteralValue(string stLiteral, out object value, out TypeClass typeClass, TypeClass expectedTypeClass);
    }
}
