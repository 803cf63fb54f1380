// Stand-in of the host (IDE core) type IPrintContext2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>The print context of a print run that documents the project (chapters, glossary).</summary>
    public interface IPrintContext2 : IPrintContext
    {
        PrintType TypeOfPrint { get; }

        /// <summary>Adds a caption of the level relative to the current chapter at the position; false when it does not fit the page.</summary>
        bool AddCaption(string stCaption, int nRelativeCaptionLevel, int nStartPosition, out int nConsumedHeight);

        void AddToGlossary(string[] glossaryEntry);
    }
}
