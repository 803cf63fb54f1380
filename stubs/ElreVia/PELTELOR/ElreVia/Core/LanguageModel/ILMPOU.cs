// Stand-in of the host (IDE core) type ILMPOU: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A POU built for the language model: declaration part and body.</summary>
    public interface ILMPOU
    {
        ISequenceStatement Interface { get; set; }

        ISequenceStatement Body { get; set; }

        /// <summary>The evaluation slot of an implicit task function (035 sets it).</summary>
        int Slot { get; set; }

        /// <summary>The task the function is bound to (035 sets it).</summary>
        System.Guid TaskReference { get; set; }
    }
}
