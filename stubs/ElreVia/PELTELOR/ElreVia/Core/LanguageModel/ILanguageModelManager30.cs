// Stand-in of the host (IDE core) type ILanguageModelManager30: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A later version of the language model manager. (Members are added as parts need them.)</summary>
    public interface ILanguageModelManager30 : ILanguageModelManager29
    {
        /// <summary>A signature of the language model changed, was inserted, was deleted.</summary>
        event SignatureChangedEventHandler SignatureChanged;

        event SignatureChangedEventHandler SignatureInserted;

        event SignatureChangedEventHandler SignatureDeleted;
    }
}
