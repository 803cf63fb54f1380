// Stand-in of the host (IDE core) type ILMPOU: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A POU built for the language model: declaration part and body.</summary>
    public interface ILMPOU
    {
        ISequenceStatement Interface { get; set; }

        ISequenceStatement Body { get; set; }
    }
}
