// Stand-in of the host (IDE core) type ICompilerVersionManager6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the compiler version manager.</summary>
    public interface ICompilerVersionManager6 : ICompilerVersionManager
    {
        /// <summary>Whether projects are compiled with the newest installed compiler.</summary>
        bool UseNewestVersion { get; set; }

        /// <summary>Raised when the compiler version of the primary project changes.</summary>
        event System.EventHandler<CompilerVersionChangedEventArgs> CompilerVersionChanged;

        /// <summary>The compiler version the project compiles with.</summary>
        System.Version CompilerVersionToUse();
    }
}
