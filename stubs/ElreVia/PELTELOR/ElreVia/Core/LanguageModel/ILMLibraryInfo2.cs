// Stand-in of the host (IDE core) type ILMLibraryInfo2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A library reference of a library list, face 2.</summary>
    public interface ILMLibraryInfo2 : ILMLibraryInfo
    {
        /// <summary>Whether the library's names are reached only qualified, in this reference.</summary>
        bool QualifiedOnlyLocal { get; set; }
    }
}
