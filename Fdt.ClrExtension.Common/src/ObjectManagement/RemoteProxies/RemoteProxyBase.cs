// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;
using System.Reflection;
using Fdt.ClrExtension.Common.Messages;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies.Internal;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    /// <summary>
    /// Base of the proxies: each member call becomes one invocation on the remote object. Asynchronous calls are
    /// completed, and events raised, by the remote side through this proxy's ReverseInvokeProxy.
    /// </summary>
    internal abstract class RemoteProxyBase
    {
        private readonly IManagedObjectTable _managedObjectTable;
        private readonly IGenericInvocation _remoteInvocation;
        private readonly ReverseInvokeProxy _reverseInvokeProxy;

        protected RemoteProxyBase(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
        {
            ObjectReference = objectReference;
            _managedObjectTable = managedObjectTable;
            _remoteInvocation = remoteInvocation;
            _reverseInvokeProxy = new ReverseInvokeProxy(this);
        }

        public ObjectReference ObjectReference { get; private set; }

        /// <summary>
        /// Raises an event of the remote object on this proxy. A proxy without events has none to raise.
        /// </summary>
        internal virtual InvokeResult RaiseEvent(string eventName, object[] parameters)
        {
            return null;
        }

        protected virtual bool EventsIsRegisted()
        {
            return false;
        }

        /// <summary>
        /// Calls the handlers; an exception of a handler is returned in the result for the remote side.
        /// </summary>
        protected InvokeResult DoRaiseEvent(MulticastDelegate eventHandlers, object[] parameters)
        {
            if (eventHandlers == null)
            {
                return null;
            }

            try
            {
                return new InvokeResult(eventHandlers.DynamicInvoke(parameters), null);
            }
            catch (TargetInvocationException e)
            {
                return new InvokeResult(null, e.InnerException);
            }
        }

        /// <summary>
        /// While handlers are registered, the table holds this proxy, so that remote events still find it.
        /// </summary>
        protected void CheckKeepAlive()
        {
            if (EventsIsRegisted())
            {
                _managedObjectTable.KeepAlive(this);
            }
        }

        protected void CheckAllowCollection()
        {
            if (!EventsIsRegisted())
            {
                _managedObjectTable.AllowCollection(this);
            }
        }

        protected T InvokePropertyGet<T>(string propertyName)
        {
            return (T)Invoke(InvokeKind.PropertyGet, propertyName, Guid.Empty);
        }

        protected void InvokePropertySet<T>(string propertyName, T value)
        {
            Invoke(InvokeKind.PropertySet, propertyName, Guid.Empty, value);
        }

        protected TResult InvokeSynchroneousMethod<TResult>(string methodName)
        {
            return (TResult)Invoke(InvokeKind.Method, methodName, Guid.Empty);
        }

        protected TResult InvokeSynchroneousMethod<TResult, T1>(string methodName, T1 arg1)
        {
            return (TResult)Invoke(InvokeKind.Method, methodName, Guid.Empty, arg1);
        }

        protected TResult InvokeSynchroneousMethod<TResult, T1, T2>(string methodName, T1 arg1, T2 arg2)
        {
            return (TResult)Invoke(InvokeKind.Method, methodName, Guid.Empty, arg1, arg2);
        }

        protected void InvokeSynchroneousMethodVoid(string methodName)
        {
            Invoke(InvokeKind.Method, methodName, Guid.Empty);
        }

        protected void InvokeSynchroneousMethodVoid<T1>(string methodName, T1 arg1)
        {
            Invoke(InvokeKind.Method, methodName, Guid.Empty, arg1);
        }

        protected void InvokeSynchroneousMethodVoid<T1, T2, T3, T4>(string methodName, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            Invoke(InvokeKind.Method, methodName, Guid.Empty, arg1, arg2, arg3, arg4);
        }

        protected IAsyncResult InvokeBeginAsyncMethod(string methodName, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return BeginAsync(methodName, progress, callback, asyncState);
        }

        protected IAsyncResult InvokeBeginAsyncMethod<T1>(string methodName, T1 arg1, AsyncCallback callback, object asyncState)
        {
            return BeginAsync(methodName, null, callback, asyncState, arg1);
        }

        protected IAsyncResult InvokeBeginAsyncMethod<T1>(string methodName, T1 arg1, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return BeginAsync(methodName, progress, callback, asyncState, arg1);
        }

        protected IAsyncResult InvokeBeginAsyncMethod<T1, T2>(string methodName, T1 arg1, T2 arg2, AsyncCallback callback, object asyncState)
        {
            return BeginAsync(methodName, null, callback, asyncState, arg1, arg2);
        }

        protected IAsyncResult InvokeBeginAsyncMethod<T1, T2>(string methodName, T1 arg1, T2 arg2, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            return BeginAsync(methodName, progress, callback, asyncState, arg1, arg2);
        }

        protected IAsyncResult InvokeBeginAsyncMethod<T1, T2, T3>(string methodName, T1 arg1, T2 arg2, T3 arg3, AsyncCallback callback, object asyncState)
        {
            return BeginAsync(methodName, null, callback, asyncState, arg1, arg2, arg3);
        }

        protected IAsyncResult InvokeBeginAsyncMethod<T1, T2, T3, T4>(string methodName, T1 arg1, T2 arg2, T3 arg3, T4 arg4, AsyncCallback callback, object asyncState)
        {
            return BeginAsync(methodName, null, callback, asyncState, arg1, arg2, arg3, arg4);
        }

        /// <summary>
        /// Waits until the remote side reports the call complete, then fetches its result.
        /// </summary>
        protected TResult InvokeEndAsyncMethod<TResult>(string methodName, IAsyncResult asyncResult)
        {
            var resultProxy = (AsyncResultRemoteProxy)asyncResult;
            resultProxy.AsyncWaitHandle.WaitOne();
            return (TResult)Invoke(InvokeKind.EndAsyncMethod, methodName, resultProxy.Id);
        }

        protected void InvokeEndAsyncMethodVoid(string methodName, IAsyncResult asyncResult)
        {
            InvokeEndAsyncMethod<object>(methodName, asyncResult);
        }

        protected void InvokeCancelAsyncMethod(string methodName, IAsyncResult asyncResult)
        {
            Invoke(InvokeKind.CancelAsyncMethod, methodName, ((AsyncResultRemoteProxy)asyncResult).Id);
        }

        /// <summary>
        /// The result proxy is registered before the call goes out, so a completion reported during the call finds it.
        /// </summary>
        private IAsyncResult BeginAsync(string methodName, ProgressCallback progress, AsyncCallback callback, object asyncState, params object[] parameters)
        {
            var resultProxy = new AsyncResultRemoteProxy(progress, callback, asyncState);
            _reverseInvokeProxy.AddAsyncResultProxy(resultProxy);
            Invoke(InvokeKind.BeginAsyncMethod, methodName, resultProxy.Id, parameters);
            return resultProxy;
        }

        private object Invoke(InvokeKind kind, string memberName, Guid asyncInvokeId, params object[] parameters)
        {
            var result = _remoteInvocation.Invoke(new InvokeRequest(ObjectReference, kind, memberName, parameters, asyncInvokeId, _reverseInvokeProxy));
            if (result.Exception != null)
            {
                throw result.Exception;
            }

            return result.ReturnValue;
        }
    }
}
