// Stand-in of the host (IDE core) type PSChangedEventArgs3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Project structure changes that also tell the transaction they were made in.</summary>
    public class PSChangedEventArgs3 : PSChangedEventArgs
    {
        public PSChangedEventArgs3(IPSChange[] changes, TransactionContext transactionContext)
            : base(changes)
        {
            TransactionContext = transactionContext;
        }

        public TransactionContext TransactionContext { get; }

        /// <summary>The project the changed nodes are in (that of the first change); -1 without changes.</summary>
        public int ProjectHandle
        {
            get { return Changes != null && Changes.Length > 0 && Changes[0].AffectedNode != null ? Changes[0].AffectedNode.ProjectHandle : -1; }
        }
    }
}
