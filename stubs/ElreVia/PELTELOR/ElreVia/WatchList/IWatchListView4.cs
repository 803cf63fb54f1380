// Stand-in of the host (IDE core) type IWatchListView4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.WatchList
{
    /// <summary>A watch list view.</summary>
    public interface IWatchListView4
    {
        /// <summary>The instance the watch list shows, or null.</summary>
        string InstancePath { get; }

        /// <summary>The expression of the selected row (empty when none; <paramref name="bFound"/> tells).</summary>
        string GetSelectedExpression(bool bFullPath, out bool bFound);

        /// <summary>Selects the row of the expression.</summary>
        void SelectExpression(string stExpression);
    }
}
