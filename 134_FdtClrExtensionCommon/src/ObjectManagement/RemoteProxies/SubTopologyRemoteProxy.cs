using System;
using Fdt.ClrExtension.Common.Messages;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Communication;
using Fdt.Dtm;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class SubTopologyRemoteProxy : RemoteProxyBase, ISubTopology
    {
        public SubTopologyRemoteProxy(ObjectReference objectReference,IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }

        IAsyncResult ISubTopology.BeginValidateAddChild(TypeInfo typeInfo, Guid dtmSystemTag, Guid dtmSystemTagOfPredecessor, AsyncCallback callback, object asyncState)
        {
            // The generic arguments fix the order and types sent remotely; typeInfo, then the DTM
            // system tag, then the predecessor's tag.
            return InvokeBeginAsyncMethod<TypeInfo, Guid, Guid>("BeginValidateAddChild", typeInfo, dtmSystemTag, dtmSystemTagOfPredecessor, callback, asyncState);
        }

        bool ISubTopology.EndValidateAddChild(IAsyncResult asyncResult)
        {
            // Expects the IAsyncResult from BeginValidateAddChild and reads the remote answer as
            // bool.
            return InvokeEndAsyncMethod<bool>("EndValidateAddChild", asyncResult);
        }

        IAsyncResult ISubTopology.BeginValidateRepositionChild(Guid dtmSystemTag, Guid dtmSystemTagOfPredecessor, AsyncCallback callback, object asyncState)
        {
            return InvokeBeginAsyncMethod<Guid, Guid>("BeginValidateRepositionChild", dtmSystemTag, dtmSystemTagOfPredecessor, callback, asyncState);
        }

        bool ISubTopology.EndValidateRepositionChild(IAsyncResult asyncResult)
        {
            return InvokeEndAsyncMethod<bool>("EndValidateRepositionChild", asyncResult);
        }

        IAsyncResult ISubTopology.BeginChildAdded(TypeInfo typeInfo, Guid dtmSystemTag, Guid dtmSystemTagOfPredecessor, AsyncCallback callback, object asyncState)
        {
            return InvokeBeginAsyncMethod<TypeInfo, Guid, Guid>("BeginChildAdded", typeInfo, dtmSystemTag, dtmSystemTagOfPredecessor, callback, asyncState);
        }

        void ISubTopology.EndChildAdded(IAsyncResult asyncResult)
        {
            // A notification with no return value; the call still completes the pending
            // asynchronous operation.
            InvokeEndAsyncMethodVoid("EndChildAdded", asyncResult);
        }

        IAsyncResult ISubTopology.BeginChildRepositioned(Guid dtmSystemTag, Guid dtmSystemTagOfPredecessor, AsyncCallback callback, object asyncState)
        {
            return InvokeBeginAsyncMethod<Guid, Guid>("BeginChildRepositioned", dtmSystemTag, dtmSystemTagOfPredecessor, callback, asyncState);
        }

        void ISubTopology.EndChildRepositioned(IAsyncResult asyncResult)
        {
            InvokeEndAsyncMethodVoid("EndChildRepositioned", asyncResult);
        }

        IAsyncResult ISubTopology.BeginValidateRemoveChild(Guid dtmSystemTag, AsyncCallback callback, object asyncState)
        {
            // A single Guid argument, the system tag of the child to remove.
            return InvokeBeginAsyncMethod<Guid>("BeginValidateRemoveChild", dtmSystemTag, callback, asyncState);
        }

        bool ISubTopology.EndValidateRemoveChild(IAsyncResult asyncResult)
        {
            return InvokeEndAsyncMethod<bool>("EndValidateRemoveChild", asyncResult);
        }

        IAsyncResult ISubTopology.BeginChildRemoved(Guid dtmSystemTag, AsyncCallback callback, object asyncState)
        {
            return InvokeBeginAsyncMethod<Guid>("BeginChildRemoved", dtmSystemTag, callback, asyncState);
        }

        void ISubTopology.EndChildRemoved(IAsyncResult asyncResult)
        {
            InvokeEndAsyncMethodVoid("EndChildRemoved", asyncResult);
        }

        IAsyncResult ISubTopology.BeginSetChildrenAddresses(Fdt.FdtList<DeviceAddressInfo> addressList, SetDeviceAddressMethod setAddressMode, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            // The only Begin in this interface that takes a ProgressCallback; it is passed to the
            // helper apart from the remote arguments.
            return InvokeBeginAsyncMethod<Fdt.FdtList<DeviceAddressInfo>, SetDeviceAddressMethod>("BeginSetChildrenAddresses", addressList, setAddressMode, progress, callback, asyncState);
        }

        Fdt.FdtList<DeviceAddressInfo> ISubTopology.EndSetChildrenAddresses(IAsyncResult asyncResult)
        {
            // Returns the address list produced by the remote call.
            return InvokeEndAsyncMethod<Fdt.FdtList<DeviceAddressInfo>>("EndSetChildrenAddresses", asyncResult);
        }
    }
}
