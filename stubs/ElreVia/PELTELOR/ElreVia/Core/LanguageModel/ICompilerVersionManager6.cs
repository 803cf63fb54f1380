// Stand-in of the host (IDE core) type ICompilerVersionManager6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the compiler version manager.</summary>
    public interface ICompilerVersionManager6 : ICompilerVersionManager
    {
        /// <summary>Whether projects are compiled with the newest installed compiler.</summary>
        bool UseNewestVersion { get; set; }
    }
}
