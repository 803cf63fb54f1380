// Stand-in of the host (IDE core) type ILabelStatement2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Second version of a jump label: its name as written.</summary>
    public interface ILabelStatement2 : ILabelStatement
    {
        string OrgText { get; }
    }
}
