// Stand-in of the host (IDE core) type ICodegenerator11: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator11 : ICodegenerator
    {
        /// <summary>Whether the target stores values big-endian.</summary>
        bool MotorolaByteOrder { get; }
    }
}
