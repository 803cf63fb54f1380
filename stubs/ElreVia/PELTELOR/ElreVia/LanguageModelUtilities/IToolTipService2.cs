// Stand-in of the host (IDE core) type IToolTipService2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>The tool tip service of the language model: turns documentation comments into tool tip text.</summary>
    public interface IToolTipService2 : IToolTipService
    {
        /// <summary>The plain text of a documentation comment written in reStructuredText.</summary>
        string ConvertReStructuredTextDocuCommentToPlainText(string text);
    }
}
