// Stand-in of the host (IDE core) type IProgressCallback2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Receives the progress of a long operation (e.g. an online read or write).</summary>
    public interface IProgressCallback2 : IProgressCallback
    {
        /// <summary>Sets the progress of the current task to <paramref name="nItemsCompleted"/> items.</summary>
        void TaskProgressAbsolute(string stItem, int nItemsCompleted);
    }
}
