// Stand-in of the host (IDE core) type ICompilerVersionManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The compiler version of the project (a system instance).</summary>
    public interface ICompilerVersionManager
    {
        /// <summary>True when the compiler version is at least major.minor.servicePack.patch.</summary>
        bool CompilerVersionGreaterEq(ushort major, ushort minor, ushort servicePack, ushort patch);
    }
}
