// Stand-in of the host (IDE core) type ILMCommandService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The commands of the language model (compile, update of the download information).</summary>
    public interface ILMCommandService
    {
        /// <summary>Raised after every compile result was cleared (Build, Clean all).</summary>
        event System.EventHandler AfterClearAll;
    }
}
