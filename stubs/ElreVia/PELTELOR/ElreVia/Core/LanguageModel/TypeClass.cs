// Stand-in of the host (IDE core) type TypeClass: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The class of a basic data type.</summary>
    public enum TypeClass
    {
        Word,
        DWord,
        UInt
    }
}
