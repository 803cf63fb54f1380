// Stand-in of the host (IDE core) type IProgressCallback: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// Receives the progress of a lengthy operation (see IEngine.StartLengthyOperation). Implemented
    /// by parts 176 and 183: a member added here must be there too.
    /// </summary>
    public interface IProgressCallback
    {
        /// <summary>Whether the user may abort the operation.</summary>
        bool Abortable { get; set; }

        /// <summary>True once the user asked to abort the operation.</summary>
        bool Aborting { get; }

        /// <summary>Starts the next task of <paramref name="nItemsTotal"/> items (counted in <paramref name="stItemsUnit"/>).</summary>
        void NextTask(string stTask, int nItemsTotal, string stItemsUnit);

        /// <summary>Reports that one more item of the current task is done.</summary>
        void TaskProgress(string stItem);

        /// <summary>Reports that <paramref name="nItemsCompletedIncrement"/> more items of the current task are done.</summary>
        void TaskProgress(string stItem, int nItemsCompletedIncrement);

        /// <summary>Ends the operation.</summary>
        void Finish();
    }
}
