// Stand-in of the host (IDE core) type ILMLibraryInfo4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A library reference of a library list, face 4.</summary>
    public interface ILMLibraryInfo4 : ILMLibraryInfo3
    {
        /// <summary>Whether the reference may stay unresolved.</summary>
        bool Optional { get; set; }
    }
}
