// Stand-in of the host (IDE core) type ILibraryPlaceholder2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A placeholder library of the language model, face 2.</summary>
    public interface ILibraryPlaceholder2 : ILibraryPlaceholder
    {
        /// <summary>Whether the library's names are reached only qualified, in this reference.</summary>
        bool QualifiedOnlyLocal { get; set; }
    }
}
