// Stand-in of the host (IDE core) type IConverterToIEC4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IConverterToIEC4 : IConverterToIEC3
    {
    }
}
