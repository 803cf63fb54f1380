// Stand-in of the host (IDE core) type IConverterToIEC2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The converter version that the timer actions ask for (its literals come from <see cref="IConverterToIEC"/>).</summary>
    public interface IConverterToIEC2 : IConverterToIEC
    {
    }
}
