// Stand-in of the host (IDE core) type ICompileContext14: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext14 : ICompileContext12
    {
        /// <summary>Whether the code was generated for an online change.</summary>
        bool ContainsOnlineChangeCode { get; }
    }
}
