// Stand-in of the host (IDE core) type ITextListObject3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>A text list that reads back what <see cref="ITextListObject.Dump"/> wrote. Implemented by part 274.</summary>
    public interface ITextListObject3 : ITextListObject
    {
        /// <summary>Replaces the languages and rows by those written.</summary>
        void Load(System.IO.TextReader reader);

        /// <summary>Adds the languages and rows written; a row of an id the list has already replaces its texts.</summary>
        void Merge(System.IO.TextReader reader);
    }
}
