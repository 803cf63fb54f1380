// Stand-in of the host (IDE core) type IElseIf: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An ELSIF branch of an IF statement: the statements it controls.</summary>
    public interface IElseIf
    {
        IStatement Controlled { get; }
    }
}
