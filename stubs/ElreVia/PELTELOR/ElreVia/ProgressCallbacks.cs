// Stand-in of the host (IDE core) type ProgressCallbacks: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia
{
    using PELTELOR.ElreVia.Core;

    /// <summary>
    /// NextTask without a unit of the items, as parts (023) call it on <see cref="IProgressCallback"/>, which has implementers in
    /// the repository's tests: an extension member (in the root namespace, so that every caller below it sees it).
    /// </summary>
    public static class ProgressCallbacks
    {
        extension(IProgressCallback callback)
        {
            public void NextTask(string stTask, int nItemsTotal)
            {
                callback.NextTask(stTask, nItemsTotal, string.Empty);
            }
        }
    }
}
