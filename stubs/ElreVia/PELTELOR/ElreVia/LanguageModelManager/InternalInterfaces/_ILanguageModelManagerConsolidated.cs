// Stand-in of the host (IDE core) type _ILanguageModelManagerConsolidated: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>The language model manager's internal face. (Members are added as parts need them.)</summary>
    public interface _ILanguageModelManagerConsolidated
    {
        /// <summary>While true, changes of the language model raise no Changed events.</summary>
        bool SuppressChangedEvents { get; set; }

        /// <summary>The loader of libraries that are loaded lazily.</summary>
        object DelayedLoader { get; }
    }
}
