using System;
using Fdt.ClrExtension.Common.Messages;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Frame.Storage;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class DatasetRemoteProxy : RemoteProxyBase, IDataset
    {
        private TransactionStartedEventHandler _transactionStarted;
        private TransactionCommittedEventHandler _transactionCommitted;
        private TransactionClosedEventHandler _transactionClosed;
        /// <summary>
        /// One lock guards all three handler fields, so each add or remove and its keep-alive check
        /// happen together.
        /// </summary>
        private readonly object _eventHandlerLock = new object();

        public DatasetRemoteProxy(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }

        event TransactionStartedEventHandler IDataset.TransactionStarted
        {
            add
            {
                lock (_eventHandlerLock)
                {
                    _transactionStarted += value;
                    // Called on every add, even when the event already had handlers.
                    CheckKeepAlive();
                }
            }
            remove
            {
                lock (_eventHandlerLock)
                {
                    _transactionStarted -= value;
                    // Runs only when this event's list becomes empty; the other two events may
                    // still hold handlers, which EventsIsRegisted reports.
                    if (_transactionStarted == null)
                    {
                        CheckAllowCollection();
                    }
                }
            }
        }
        event TransactionCommittedEventHandler IDataset.TransactionCommitted
        {
            add
            {
                lock (_eventHandlerLock)
                {
                    _transactionCommitted += value;
                    CheckKeepAlive();
                }
            }
            remove
            {
                lock (_eventHandlerLock)
                {
                    _transactionCommitted -= value;
                    if (_transactionCommitted == null)
                    {
                        CheckAllowCollection();
                    }
                }
            }
        }
        event TransactionClosedEventHandler IDataset.TransactionClosed
        {
            add
            {
                lock (_eventHandlerLock)
                {
                    _transactionClosed += value;
                    CheckKeepAlive();
                }
            }
            remove
            {
                lock (_eventHandlerLock)
                {
                    _transactionClosed -= value;
                    if (_transactionClosed == null)
                    {
                        CheckAllowCollection();
                    }
                }
            }
        }
        Guid IDataset.FormatId
        {
            // The property name is sent as a string and must match the remote member name exactly.
            get { return InvokePropertyGet<Guid>("FormatId"); }
            set { InvokePropertySet("FormatId", value); }
        }
        IDataSubsetDictionary IDataset.InstanceData
        {
            get { return InvokePropertyGet<IDataSubsetDictionary>("InstanceData"); }
        }
        IDataSubsetDictionary IDataset.BulkData
        {
            get { return InvokePropertyGet<IDataSubsetDictionary>("BulkData"); }
        }
        LockResult IDataset.StartTransaction()
        {
            // A blocking call that returns the remote LockResult.
            return InvokeSynchroneousMethod<LockResult>("StartTransaction");
        }

        void IDataset.CommitTransaction()
        {
            InvokeSynchroneousMethodVoid("CommitTransaction");
        }

        void IDataset.CloseTransaction(bool commitData)
        {
            InvokeSynchroneousMethodVoid("CloseTransaction", commitData);
        }

        internal override InvokeResult RaiseEvent(string eventName, object[] parameters)
        {
            // The field is read without the lock; delegates are immutable, so a concurrent add or
            // remove only affects later raises.
            MulticastDelegate eventHandlers;

            switch (eventName)
            {
                case "TransactionStarted":
                    eventHandlers = _transactionStarted;
                    break;
                case "TransactionCommitted":
                    eventHandlers = _transactionCommitted;
                    break;
                case "TransactionClosed":
                    eventHandlers = _transactionClosed;
                    break;
                default:
                    // An unknown event name returns null instead of throwing.
                    return null;
            }

            return DoRaiseEvent(eventHandlers, parameters);
        }

        protected override bool EventsIsRegisted()
        {
            // True while any of the three events has at least one handler.
            return _transactionStarted != null ||
                   _transactionCommitted != null ||
                   _transactionClosed != null;
        }
    }
}
