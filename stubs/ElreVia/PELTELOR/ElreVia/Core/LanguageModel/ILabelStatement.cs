// Stand-in of the host (IDE core) type ILabelStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A jump label.</summary>
    public interface ILabelStatement : IStatement
    {

        string Text { get; }
    }
}
