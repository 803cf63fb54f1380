using System;
using Fdt.ClrExtension.Common.Messages;
using Fdt.ClrExtension.Common.ObjectManagement.Interfaces;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Frame;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies
{
    internal class TopologyRemoteProxy : RemoteProxyBase, ITopology
    {
        public TopologyRemoteProxy(ObjectReference objectReference,IManagedObjectTable managedObjectTable, IGenericInvocation remoteInvocation)
            : base(objectReference, managedObjectTable, remoteInvocation)
        {
        }

        ParentTopologyNodes ITopology.GetParentNodes()
        {
            // No arguments; the single generic type is the return type.
            return InvokeSynchroneousMethod<ParentTopologyNodes>("GetParentNodes");
        }

        ChildTopologyNodes ITopology.GetChildNodes(ChannelReference channelReference)
        {
            // ParentTopologyNodes-style result first, then ChannelReference as the one argument
            // sent.
            return InvokeSynchroneousMethod<ChildTopologyNodes, ChannelReference>("GetChildNodes", channelReference);
        }

        SiblingTopologyNodes ITopology.GetSiblingNodes(SiblingFilter filter)
        {
            return InvokeSynchroneousMethod<SiblingTopologyNodes, SiblingFilter>("GetSiblingNodes", filter);
        }

        Fdt.FdtList<DtmInfo> ITopology.GetDtmInfoList()
        {
            return InvokeSynchroneousMethod<Fdt.FdtList<DtmInfo>>("GetDtmInfoList");
        }

        IAsyncResult ITopology.BeginGetSupportedTypes(DtmInfo dtmInfo, ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            // The only Begin here that carries a ProgressCallback.
            return InvokeBeginAsyncMethod<DtmInfo>("BeginGetSupportedTypes", dtmInfo, progress, callback, asyncState);
        }

        Fdt.FdtList<TypeInfo> ITopology.EndGetSupportedTypes(IAsyncResult asyncResult)
        {
            return InvokeEndAsyncMethod<Fdt.FdtList<TypeInfo>>("EndGetSupportedTypes", asyncResult);
        }

        Fdt.FdtList<DeviceIdentInfo> ITopology.GetDeviceIdentInfo(Guid typeId, BusCategory busCategory)
        {
            // Returns the list for the given type id and bus category, sent in that order.
            return InvokeSynchroneousMethod<Fdt.FdtList<DeviceIdentInfo>, Guid, BusCategory>("GetDeviceIdentInfo", typeId, busCategory);
        }

        IAsyncResult ITopology.BeginAddChild(TypeInfo dtmTypeInfo, ChannelReference destinationChannel, Guid dtmSystemTagOfNewPredecessor, AsyncCallback callback, object asyncState)
        {
            // Sends three arguments in order: type info, destination channel and the new
            // predecessor's system tag.
            return InvokeBeginAsyncMethod<TypeInfo, ChannelReference, Guid>("BeginAddChild", dtmTypeInfo, destinationChannel, dtmSystemTagOfNewPredecessor, callback, asyncState);
        }

        Guid ITopology.EndAddChild(IAsyncResult asyncResult)
        {
            // The End result is read as a Guid.
            return InvokeEndAsyncMethod<Guid>("EndAddChild", asyncResult);
        }

        IAsyncResult ITopology.BeginRepositionChild(Guid dtmSystemTagOfChildtoReposition, Guid dtmSystemTagOfNewPredecessor, AsyncCallback callback, object asyncState)
        {
            return InvokeBeginAsyncMethod<Guid, Guid>("BeginRepositionChild", dtmSystemTagOfChildtoReposition, dtmSystemTagOfNewPredecessor, callback, asyncState);
        }

        void ITopology.EndRepositionChild(IAsyncResult asyncResult)
        {
            InvokeEndAsyncMethodVoid("EndRepositionChild", asyncResult);
        }

        IAsyncResult ITopology.BeginRemoveChild(Guid dtmSystemTag, ChannelReference sourceChannel, AsyncCallback callback, object asyncState)
        {
            return InvokeBeginAsyncMethod<Guid, ChannelReference>("BeginRemoveChild", dtmSystemTag, sourceChannel, callback, asyncState);
        }

        void ITopology.EndRemoveChild(IAsyncResult asyncResult)
        {
            InvokeEndAsyncMethodVoid("EndRemoveChild", asyncResult);
        }

        IAsyncResult ITopology.BeginMoveChild(Guid dtmSystemTag, ChannelReference sourceChannel, ChannelReference destinationChannel, Guid dtmSystemTagOfNewPredecessor, AsyncCallback callback, object asyncState)
        {
            // Four arguments, sent in this order: system tag, source channel, destination channel
            // and the new predecessor's tag.
            return InvokeBeginAsyncMethod<Guid, ChannelReference, ChannelReference, Guid>("BeginMoveChild", dtmSystemTag, sourceChannel, destinationChannel, dtmSystemTagOfNewPredecessor, callback, asyncState);
        }

        void ITopology.EndMoveChild(IAsyncResult asyncResult)
        {
            InvokeEndAsyncMethodVoid("EndMoveChild", asyncResult);
        }

        IAsyncResult ITopology.BeginGetDtm(Guid dtmSystemTag, AsyncCallback callback, object asyncState)
        {
            return InvokeBeginAsyncMethod<Guid>("BeginGetDtm", dtmSystemTag, callback, asyncState);
        }

        IDtmProxy ITopology.EndGetDtm(IAsyncResult asyncResult)
        {
            // Expects the IAsyncResult from BeginGetDtm and reads the remote result as IDtmProxy.
            return InvokeEndAsyncMethod<IDtmProxy>("EndGetDtm", asyncResult);
        }
    }
}
