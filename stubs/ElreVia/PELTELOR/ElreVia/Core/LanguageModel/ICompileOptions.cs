// Stand-in of the host (IDE core) type ICompileOptions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The compile options of the language model.</summary>
    public interface ICompileOptions
    {
        /// <summary>Whether identifiers may hold characters beyond ASCII.</summary>
        bool UnicodeIdentifiers { get; set; }
    }
}
