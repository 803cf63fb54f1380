// Stand-in of the host (IDE core) type ILMLibraryList: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The libraries a library manager object references, for the language model.</summary>
    public interface ILMLibraryList
    {
        void AddLibraryInfo(ILMLibraryInfo libraryInfo);
        
        void AddPlaceholderInfo(ILMPlaceholderInfo placeholderInfo);
    }
}
