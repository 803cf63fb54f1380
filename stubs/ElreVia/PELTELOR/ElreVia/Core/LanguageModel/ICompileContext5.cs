// Stand-in of the host (IDE core) type ICompileContext5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compile context that tells whether its application is compiled up to date (219).</summary>
    public interface ICompileContext5 : ICompileContext
    {
        /// <summary>False when it cannot tell; else <paramref name="bUpToDate"/> says it.</summary>
        bool IsUpToDate(out bool bUpToDate);
    }
}
