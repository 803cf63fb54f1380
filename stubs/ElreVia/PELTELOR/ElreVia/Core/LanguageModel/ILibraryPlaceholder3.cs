// Stand-in of the host (IDE core) type ILibraryPlaceholder3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A placeholder library of the language model, face 3.</summary>
    public interface ILibraryPlaceholder3 : ILibraryPlaceholder2
    {
        /// <summary>Whether the reference may stay unresolved.</summary>
        bool Optional { get; set; }
    }
}
