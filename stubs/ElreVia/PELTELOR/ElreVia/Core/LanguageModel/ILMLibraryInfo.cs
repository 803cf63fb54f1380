// Stand-in of the host (IDE core) type ILMLibraryInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A library reference of a library list.</summary>
    public interface ILMLibraryInfo
    {
        /// <summary>The values of the library's parameters, or null.</summary>
        ILibParameterTable ParamTable { get; set; }

        /// <summary>Whether the library belongs to the system application.</summary>
        bool SystemApplication { get; set; }
    }
}
