// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
using System;
using Fdt.Communication;
using Fdt.Dtm;

namespace Fdt.Frame
{
    /// <summary>
    /// The frame's topology as a DTM sees it: its neighbours, the DTMs known to the frame, and changes of its children.
    /// </summary>
    public interface ITopology
    {
        ParentTopologyNodes GetParentNodes();

        ChildTopologyNodes GetChildNodes(ChannelReference channelReference);

        SiblingTopologyNodes GetSiblingNodes(SiblingFilter filter);

        FdtList<DtmInfo> GetDtmInfoList();

        IAsyncResult BeginGetSupportedTypes(DtmInfo dtmInfo, ProgressCallback progress, AsyncCallback callback, object asyncState);

        FdtList<TypeInfo> EndGetSupportedTypes(IAsyncResult asyncResult);

        FdtList<DeviceIdentInfo> GetDeviceIdentInfo(Guid typeId, BusCategory busCategory);

        IAsyncResult BeginAddChild(TypeInfo dtmTypeInfo, ChannelReference destinationChannel, Guid dtmSystemTagOfNewPredecessor, AsyncCallback callback, object asyncState);

        Guid EndAddChild(IAsyncResult asyncResult);

        IAsyncResult BeginRepositionChild(Guid dtmSystemTagOfChildtoReposition, Guid dtmSystemTagOfNewPredecessor, AsyncCallback callback, object asyncState);

        void EndRepositionChild(IAsyncResult asyncResult);

        IAsyncResult BeginRemoveChild(Guid dtmSystemTag, ChannelReference sourceChannel, AsyncCallback callback, object asyncState);

        void EndRemoveChild(IAsyncResult asyncResult);

        IAsyncResult BeginMoveChild(Guid dtmSystemTag, ChannelReference sourceChannel, ChannelReference destinationChannel, Guid dtmSystemTagOfNewPredecessor, AsyncCallback callback, object asyncState);

        void EndMoveChild(IAsyncResult asyncResult);

        IAsyncResult BeginGetDtm(Guid dtmSystemTag, AsyncCallback callback, object asyncState);

        IDtmProxy EndGetDtm(IAsyncResult asyncResult);
    }
}
