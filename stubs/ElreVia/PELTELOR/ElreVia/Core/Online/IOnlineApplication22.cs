// Stand-in of the host (IDE core) type IOnlineApplication22: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication22 : IOnlineApplication
    {
        /// <summary>The address of the area on the controller (as UInt32 or UInt64 for the pointer size).</summary>
        object GetAreaStartAddress(int nPointerSize, int nArea);

        /// <summary>Reads up to nSize bytes of the area; readSize tells how many were read.</summary>
        byte[] ReadFromArea(int nPointerSize, int nArea, int nOffset, int nSize, out int readSize);

        /// <summary>Writes the bytes into the area from the offset on; returns how many were written (the controller's memory ends there).</summary>
        int WriteToArea(int nPointerSize, int nArea, int nOffset, byte[] data);

        /// <summary>Reads up to nSize bytes of the controller memory at the address; readSize tells how many were read.</summary>
        byte[] ReadFromAddress(int nPointerSize, ulong address, int nSize, out int readSize);

        /// <summary>Raised before the application is downloaded; a handler may cancel.</summary>
        event OnlineCancelEventHandler BeforeApplicationDownload;
    }
}
