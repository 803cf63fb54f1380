// Stand-in of the host (IDE core) type ICase: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>One case of a CASE statement: its labels and the statement they choose.</summary>
    public interface ICase
    {
        ICaseLabelStatement Label { get; }

        IStatement Controlled { get; }
    }
}
