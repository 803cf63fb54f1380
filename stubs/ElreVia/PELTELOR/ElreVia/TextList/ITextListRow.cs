// Stand-in of the host (IDE core) type ITextListRow: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>One row (an entry with its id and translations) of a text list object.</summary>
    public interface ITextListRow
    {
        string ID { get; set; }

        string Default { get; set; }

        /// <summary>The translations in the order of the list's languages; setting an element (or inserting one at a language's index) sets that translation; setting the list sets them all.</summary>
        System.Collections.ArrayList LanguageTexts { get; set; }
    }
}
