// Stand-in of the host (IDE core) type ICommentStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A comment.</summary>
    public interface ICommentStatement : IStatement
    {

        /// <summary>The comment as written.</summary>
        string Text { get; }
    }
}
