// Missing vendor code (FDT interfaces), written for this build with only the members that part 134 uses; not the
// vendor's library.
using System;
using Fdt.Communication;

namespace Fdt.Dtm
{
    /// <summary>
    /// A DTM's part in topology changes below it: it validates and learns about children added, moved or removed,
    /// and sets their bus addresses.
    /// </summary>
    public interface ISubTopology
    {
        IAsyncResult BeginValidateAddChild(TypeInfo typeInfo, Guid dtmSystemTag, Guid dtmSystemTagOfPredecessor, AsyncCallback callback, object asyncState);

        bool EndValidateAddChild(IAsyncResult asyncResult);

        IAsyncResult BeginValidateRepositionChild(Guid dtmSystemTag, Guid dtmSystemTagOfPredecessor, AsyncCallback callback, object asyncState);

        bool EndValidateRepositionChild(IAsyncResult asyncResult);

        IAsyncResult BeginChildAdded(TypeInfo typeInfo, Guid dtmSystemTag, Guid dtmSystemTagOfPredecessor, AsyncCallback callback, object asyncState);

        void EndChildAdded(IAsyncResult asyncResult);

        IAsyncResult BeginChildRepositioned(Guid dtmSystemTag, Guid dtmSystemTagOfPredecessor, AsyncCallback callback, object asyncState);

        void EndChildRepositioned(IAsyncResult asyncResult);

        IAsyncResult BeginValidateRemoveChild(Guid dtmSystemTag, AsyncCallback callback, object asyncState);

        bool EndValidateRemoveChild(IAsyncResult asyncResult);

        IAsyncResult BeginChildRemoved(Guid dtmSystemTag, AsyncCallback callback, object asyncState);

        void EndChildRemoved(IAsyncResult asyncResult);

        IAsyncResult BeginSetChildrenAddresses(FdtList<DeviceAddressInfo> addressList, SetDeviceAddressMethod setAddressMode, ProgressCallback progress, AsyncCallback callback, object asyncState);

        FdtList<DeviceAddressInfo> EndSetChildrenAddresses(IAsyncResult asyncResult);
    }
}
