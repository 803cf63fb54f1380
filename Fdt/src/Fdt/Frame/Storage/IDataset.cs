// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
using System;

namespace Fdt.Frame.Storage
{
    /// <summary>
    /// A DTM's stored data in the frame, changed inside transactions.
    /// </summary>
    public interface IDataset
    {
        event TransactionStartedEventHandler TransactionStarted;

        event TransactionCommittedEventHandler TransactionCommitted;

        event TransactionClosedEventHandler TransactionClosed;

        Guid FormatId { get; set; }

        IDataSubsetDictionary InstanceData { get; }

        IDataSubsetDictionary BulkData { get; }

        LockResult StartTransaction();

        void CommitTransaction();

        void CloseTransaction(bool commitData);
    }
}
