// Stand-in of the host (IDE core) type IDiffGenericComparisonService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Compares the two sides of a content provider without a view (a plug-in: part 185 holds it).</summary>
    public interface IDiffGenericComparisonService
    {
        IDiffGenericComparisonResult Compare(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties);
    }
}
