// Stand-in of the host (IDE core) type ISequenceStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A sequence of statements.</summary>
    public interface ISequenceStatement : IStatement
    {
        IStatement[] Statements { get; }

        void AddStatement(IStatement statement);
    }
}
