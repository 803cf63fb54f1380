// Stand-in of the host (IDE core) type IIECTextComparer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Comparer of IEC texts in the project compare (part 185 holds it).</summary>
    public interface IIECTextComparer
    {
        /// <summary>The two texts are equal token by token (whitespace and comments count unless ignored).</summary>
        bool CheckEquality(string stLeftText, string stRightText, bool bIgnoreWhitespace, bool bIgnoreComments);
    }
}
