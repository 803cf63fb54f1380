// Stand-in of the host (IDE core) type IConverterToIEC3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Writes values as IEC literals, third version: booleans and reals.</summary>
    public interface IConverterToIEC3 : IConverterToIEC
    {
        string GetBoolean(bool bValue);

        string GetReal(double dValue, TypeClass typeClass);
    }
}
