// Stand-in of the host (IDE core) type ByteOrder: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The byte order of raw values.</summary>
    public enum ByteOrder
    {
        IntelOrder,
        MotorolaOrder
    }
}
