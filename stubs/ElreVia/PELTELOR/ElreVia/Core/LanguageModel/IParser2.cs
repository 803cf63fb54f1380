// Stand-in of the host (IDE core) type IParser2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of the parser.</summary>
    public interface IParser2 : IParser
    {
        /// <summary>
        /// The expression the text holds (untyped), or null when the text is empty. A syntax error
        /// gives an <see cref="IErrorExpression"/> node where it was found.
        /// </summary>
        IExpression ParseExpression();
    }
}
