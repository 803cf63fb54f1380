// Stand-in of the host (IDE core) type ISequenceStatement2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A sequence of statements that takes insertions.</summary>
    public interface ISequenceStatement2 : ISequenceStatement
    {
        void InsertStatement(int nIndex, IStatement statement);
    }
}
