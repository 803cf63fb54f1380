// Stand-in of the host (IDE core) type ILMPlaceholderInfo: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A placeholder reference of a library list.</summary>
    public interface ILMPlaceholderInfo
    {
        /// <summary>The placeholder itself.</summary>
        ILibraryPlaceholder PlaceholderInfo { get; }
        
        /// <summary>The values of the library's parameters, or null.</summary>
        ILibParameterTable ParamTable { get; set; }
    }
}
