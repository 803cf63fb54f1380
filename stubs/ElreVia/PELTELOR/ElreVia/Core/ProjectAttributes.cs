// Stand-in of the host (IDE core) type ProjectAttributes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Attributes of an open project.</summary>
    public enum ProjectAttributes
    {
        Primary,
        /// <summary>The project's objects take part in the language model (compile) of the primary project.</summary>
        ProvidesLanguageModel,
        /// <summary>The project is not to be changed.</summary>
        ReadOnly
    }
}
