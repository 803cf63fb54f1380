// Missing vendor code (FDT interfaces), written for this build with only the members the callers use; not the vendor library.
namespace Fdt.Dtm
{
    /// <summary>
    /// The kind of a DTM: a device, a communication DTM (the root of a topology, also named comm, host or coordinator) or a
    /// gateway between two networks (network DTM). The several names of one kind are kept as the callers spell them.
    /// </summary>
    public enum DtmCategory
    {
        Device = 0,
        DeviceDtm = Device,
        Communication = 1,
        Comm = Communication,
        Host = Communication,
        Coordinator = Communication,
        Gateway = 2,
        NetworkDtm = Gateway,
        Module = 3,
        Block = 4
    }
}
