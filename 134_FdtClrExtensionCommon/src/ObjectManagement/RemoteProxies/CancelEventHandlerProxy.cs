/*
 * Wraps a remote callback object as a local CancelEventHandler delegate. Invoking the delegate
 * runs Callback, which forwards the call through the base class and returns the remote side's bool
 * answer.
 */
using System;
using Fdt.ClrExtension.Common.Messages;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Frame.Ui;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class CancelEventHandlerProxy : CallbackProxyBase
    {
        public CancelEventHandlerProxy(ObjectReference objectReference, IManagedObjectTable managedObjectTable,
                                       IGenericInvocation remoteInvocation) : base(objectReference, managedObjectTable,
                                                                                   remoteInvocation)
        {
        }

        public override Delegate CreateDelegate()
        {
            return new CancelEventHandler(Callback);
        }

        /// <summary>
        /// Takes no arguments and returns whatever bool InvokeCallback yields from the remote call.
        /// </summary>
        private bool Callback()
        {
            return InvokeCallback<bool>();
        }
    }
}
