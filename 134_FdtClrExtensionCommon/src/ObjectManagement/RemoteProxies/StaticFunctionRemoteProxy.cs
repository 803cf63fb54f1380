using System;
using Fdt.ClrExtension.Common.Messages;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Dtm.Functions;
using Fdt.Frame;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class StaticFunctionRemoteProxy : RootRemoteProxy, IStaticFunction
    {
        public StaticFunctionRemoteProxy(ObjectReference objectReference,IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }

        void IStaticFunction.Init(Guid staticFunctionTag, string dtmRootPath, ITrace trace, TraceEventType traceLevel)
        {
            InvokeSynchroneousMethodVoid<Guid, string, ITrace, TraceEventType>("Init", staticFunctionTag, dtmRootPath, trace, traceLevel);
        }

        IAsyncResult IStaticFunction.BeginExecute(Int32 functionId, Fdt.FdtList<FunctionArgument> parameters, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            // Only functionId and parameters appear in the generic argument list; progress,
            // callback and asyncState go to the helper separately.
            return InvokeBeginAsyncMethod<int, Fdt.FdtList<FunctionArgument>>("BeginExecute", functionId, parameters, progress, callback, asyncState);
        }

        void IStaticFunction.CancelExecute(IAsyncResult asyncResult)
        {
            // Cancelling uses a dedicated helper that takes the IAsyncResult from BeginExecute.
            InvokeCancelAsyncMethod("CancelExecute", asyncResult);
        }

        FunctionResult IStaticFunction.EndExecute(IAsyncResult asyncResult)
        {
            return InvokeEndAsyncMethod<FunctionResult>("EndExecute", asyncResult);
        }

        IAsyncResult IStaticFunction.BeginRelease(ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            // No remote arguments, so the non-generic overload is used.
            return InvokeBeginAsyncMethod("BeginRelease", progress, callback, asyncState);
        }

        void IStaticFunction.EndRelease(IAsyncResult asyncResult)
        {
            InvokeEndAsyncMethodVoid("EndRelease", asyncResult);
        }
    }
}
