/*
 * Receives calls that come back from the remote side for one proxy: completion and progress of
 * asynchronous invocations, and raised events. AddAsyncResultProxy registers a pending result
 * under its id before the remote side reports back. Completion removes the entry, while progress
 * leaves it in place. The owner is held weakly, so events for an owner that was collected are
 * dropped.
 */
using System;
using System.Collections.Generic;
using Fdt.ClrExtension.Common.Messages;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies.Internal
{
    internal class ReverseInvokeProxy : IReverseInvokeProxy
    {
        private readonly Dictionary<Guid, AsyncResultRemoteProxy> _asyncResultProxies;
        private readonly object _asyncResultProxiesLock;
        private readonly WeakReference _ownerRef;

        public ReverseInvokeProxy(RemoteProxyBase owner)
        {
            _asyncResultProxies = new Dictionary<Guid, AsyncResultRemoteProxy>();
            _asyncResultProxiesLock = new object();
            _ownerRef = new WeakReference(owner);
        }

        public void InvokeAsyncCallback(Guid asyncInvokeId, bool isCompleted)
        {
            AsyncResultRemoteProxy resultProxy;
            lock (_asyncResultProxiesLock)
            {
                // The indexer throws for an id that is unknown or already completed, unlike the
                // progress path. SetCompleted runs outside the lock.
                resultProxy = _asyncResultProxies[asyncInvokeId];
                _asyncResultProxies.Remove(asyncInvokeId);
            }
            resultProxy.SetCompleted(isCompleted);            
        }

        public void InvokeProgressCallback(Guid asyncInvokeId, Fdt.ProgressInfo progressInfo)
        {
            AsyncResultRemoteProxy resultProxy;
            lock (_asyncResultProxiesLock)
            {
                // Progress for an unregistered or already completed id is silently ignored.
                if (!_asyncResultProxies.TryGetValue(asyncInvokeId, out resultProxy))
                    return;
            }

            resultProxy.ReportProgress(progressInfo);
        }

        void IReverseInvokeProxy.OnEventRaised(string eventName, object[] parameters)
        {
            var owner = _ownerRef.Target as RemoteProxyBase;
            if (owner != null)
            {
                owner.RaiseEvent(eventName, parameters);
            }
        }

        public void AddAsyncResultProxy(AsyncResultRemoteProxy asyncResultProxy)
        {
            lock (_asyncResultProxiesLock)
            {
                // Dictionary.Add throws if a proxy with the same Id is already pending.
                _asyncResultProxies.Add(asyncResultProxy.Id, asyncResultProxy);
            }
        }
    }
}
