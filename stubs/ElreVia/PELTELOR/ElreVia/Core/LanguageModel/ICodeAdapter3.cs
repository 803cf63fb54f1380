// Stand-in of the host (IDE core) type ICodeAdapter3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the code adapter (no member is asked for through it here).</summary>
    public interface ICodeAdapter3 : ICodeAdapter2
    {
    }
}
