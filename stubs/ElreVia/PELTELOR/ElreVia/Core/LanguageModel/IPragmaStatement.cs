// Stand-in of the host (IDE core) type IPragmaStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A pragma.</summary>
    public interface IPragmaStatement : IStatement
    {

        /// <summary>The pragma as written.</summary>
        string Text { get; }
    }
}
