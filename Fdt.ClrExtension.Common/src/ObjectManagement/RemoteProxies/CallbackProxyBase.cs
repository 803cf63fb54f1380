// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;
using Fdt.ClrExtension.Common.Messages;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    /// <summary>
    /// Base of the proxies for a delegate of the remote side: CreateDelegate gives a local delegate whose call
    /// invokes the remote one.
    /// </summary>
    internal abstract class CallbackProxyBase : RemoteProxyBase
    {
        protected CallbackProxyBase(ObjectReference objectReference, IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }

        public abstract Delegate CreateDelegate();

        protected T InvokeCallback<T>()
        {
            return InvokeSynchroneousMethod<T>("Invoke");
        }
    }
}
